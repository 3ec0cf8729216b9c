/*
 * Built from a grid and its mechanic track, Assemble turns every cell into one text entry. It
 * first maps each track cell to its track token, then visits every row and column. describeCell
 * joins the substate layer's text, the top layer's text and any track suffix. describeElement adds
 * a tutorial prefix and the piece's child, and describe looks up the piece type in a static table
 * of text builders. A type missing from that table adds nothing to the text.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Writes the grid back as layout descriptors, the inverse of LevelCSVConfigService's parsing: one
/// descriptor a cell in layout order (top row first, rowCount x columnCount in all), "_" for a
/// dropped cell, then the pieces of both layers (a cage followed by what it holds) and the track.
/// </summary>
public sealed class GridLayoutAssembler
{
    /// <summary>
    /// Maps each element type to a function that builds its text from the piece's data. Many append
    /// the colour or charge: a BLOCKER_BUSH with charge 2 gives "b2", a SIMPLE with colour 3 gives
    /// ".3". A PAPER_LANTERN_LAMP turns its colour into a letter, so colour 1 with charge 2 gives
    /// "PAPLLB2".
    /// </summary>
    private static readonly Dictionary<ElementType, Func<ElementData, string>> descriptors =
        new Dictionary<ElementType, Func<ElementData, string>>
    {
        { ElementType.SIMPLE, d => "." + d.color },
        { ElementType.BOOSTER_STRIPE_VERTICAL, d => "^" },
        { ElementType.BOOSTER_STRIPE_HORIZONTAL, d => ">" },
        { ElementType.BOOSTER_DIAGONALS, d => "@" },
        { ElementType.BOOSTER_SQUARE, d => "o" },
        { ElementType.JELLY, d => "j" },
        { ElementType.BOOSTER_SUPER_COLOR, d => "r" },
        { ElementType.BLOCKER_COCOS, d => "c" },
        { ElementType.BLOCKER_BUSH, d => "b" + d.charge },
        { ElementType.BLOCKER_STONE, d => "n" + d.charge },
        { ElementType.SINKER_TURTLE, d => "t" },
        { ElementType.SINKER_SNAIL, d => "s" },
        { ElementType.CAGE, d => "p" },
        { ElementType.STEELCAGE, d => "l" },
        { ElementType.BLOCKER_STONE_HEAD, d => "u" },
        { ElementType.BLOCKER_DJEMBE_DRUM, d => "d" },
        { ElementType.BLOCKER_CHARGING_FLOWER, d => "g" + d.charge },
        { ElementType.BEE, d => "a" },
        { ElementType.BEE_HONEY, d => "h" },
        { ElementType.COLOR_FLOWER, d => "f" },
        { ElementType.CLAM, d => "m" + d.color },
        { ElementType.CLAM_PEARL, d => "e" },
        { ElementType.COLOR_CHANGING, d => "i" + d.color },
        { ElementType.CHARGING_CRYSTAL, d => "O" + d.color },
        { ElementType.SURPRISE_BOX, d => "w" },
        { ElementType.ICE, d => "y" },
        { ElementType.ICE_GENERATOR, d => "z" },
        { ElementType.EGG_NEST, d => "q" + d.charge },
        { ElementType.EGG, d => "k" },
        { ElementType.CHEST, d => "CH" + d.charge },
        { ElementType.KAKAPO, d => "K" + d.color },
        { ElementType.KAKAPO_FEATHER, d => "KF" + d.color },
        // The layout's torch number is the inverse of its lit state.
        { ElementType.TORCH, d => "FL" + (d.charge == 0 ? 1 : 0) },
        { ElementType.CALENDAR, d => "CA22" },
        { ElementType.CACTUS, d => "CS" + d.color },
        { ElementType.CACTUS_FLOWER, d => "CSF" + d.color },
        { ElementType.GEYSER, d => "GSR" },
        { ElementType.SPIDER, d => "SPD" },
        { ElementType.SPIDER_PLANK, d => "PLN" + d.charge },
        { ElementType.SPREADING_JELLY, d => "SPRDJ" },
        { ElementType.JELLY_CHAIN, d => "JP" + d.charge },
        { ElementType.FRUIT_PLATE, d => "FRUPLA" },
        { ElementType.STONE_ROCK, d => "STNDBL" + d.charge },
        { ElementType.PAPER_LANTERN_LAMP, d => "PAPLL" + (char)('A' + d.color) + d.charge },
        { ElementType.BUTTERFLY, d => "LEPERA" + d.color },
    };

    private readonly Grid grid;
    private readonly MechanicCellTrack mechanicCellTrack;

    public GridLayoutAssembler(Grid grid, MechanicCellTrack mechanicCellTrack)
    {
        this.grid = grid;
        this.mechanicCellTrack = mechanicCellTrack;
    }

    public IEnumerable<string> Assemble()
    {
        var trackByCell = new Dictionary<CellRC, int>();
        // The indexer assignment means a cell reported twice keeps its last token instead of
        // throwing, as Add would.
        mechanicCellTrack.forEachTrackCell((cell, trackToken) => trackByCell[cell.RC] = trackToken);

        // Sized rows times columns, so a 9 by 9 grid gives 81 entries.
        var layout = new string[grid.RowCount * grid.ColumnCount];
        for (int row = 0; row < grid.RowCount; row++)
        {
            for (int column = 0; column < grid.ColumnCount; column++)
            {
                // Entries go to the index LevelConfig computes, not to the loop's order.
                var index = LevelConfig.getLayoutCellIndex(row, column, grid.RowCount, grid.ColumnCount);
                layout[index] = describeCell(grid[row, column], trackByCell);
            }
        }
        // The array itself is the returned sequence, including the "_" entries.
        return layout;
    }

    private string describeCell(Grid.Cell cell, Dictionary<CellRC, int> trackByCell)
    {
        if (cell == null)
        {
            return "_";
        }

        // An empty layer adds an empty string, so a cell with no pieces and no track gives an
        // empty entry.
        var text = describeElement(grid.getElement(cell.RC, ElementLayer.SUBSTATE), cell.RC) +
            describeElement(grid.getElement(cell.RC, ElementLayer.TOP), cell.RC);

        // The track comes last: its pattern must end the descriptor.
        int trackToken;
        if (trackByCell.TryGetValue(cell.RC, out trackToken))
        {
            // The suffix is "T" and the token, then "<" when the cell type has the
            // TRACK_COUNTERCLOCKWISE flag, then "C" and the connection token when one is set.
            // Token 2, counterclockwise, with connection 5 gives "T2<C5".
            text += "T" + trackToken + ((cell.Type & CellType.TRACK_COUNTERCLOCKWISE) != 0 ? "<" : "") +
                (cell.TrackConnectionToken != null ? "C" + cell.TrackConnectionToken : "");
        }
        return text;
    }

    /// <summary>
    /// A piece larger than a cell is written once, on its own cell.
    /// </summary>
    private string describeElement(IElement element, CellRC rc)
    {
        // This check also returns empty text for an empty layer.
        if (element == null || element.RC != rc)
        {
            return string.Empty;
        }

        var data = element.toElementData();
        // "TH" for a HIGHLIGHT tutorial, "TS" for SWIPE, otherwise no prefix.
        var text = element.tutorialType == TutorialType.HIGHLIGHT ? "TH" : element.tutorialType == TutorialType.SWIPE ? "TS" : "";
        // The held piece's text follows its holder's text, so a CAGE holding a SIMPLE of colour 1
        // gives "p.1".
        return text + describe(data) + describe((ElementData)data.child);
    }

    private string describe(ElementData data)
    {
        Func<ElementData, string> descriptor;
        // An unlisted type writes nothing instead of throwing.
        return descriptors.TryGetValue(data.type, out descriptor) ? descriptor(data) : string.Empty;
    }
}
