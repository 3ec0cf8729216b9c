/// <summary>
/// Lets a class receive grid cells one by one through VisitCell.
/// </summary>
public interface CellVisitorInterface {
    void VisitCell(Grid.Cell cell);
}
