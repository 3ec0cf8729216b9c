/*
 * Writes a plain-text log of player turns, each entry a timestamped JSON object built from a
 * PlayerTurnMessage plus the level, turn count and moves read from the injected player. Every
 * write goes through log, which does nothing while OutputStream is null and flushes after each
 * line; deconstruct closes the stream. Grid layouts are formatted with a newline token that toJson
 * later turns into real line breaks.
 */
using System;
using System.IO;
using System.Linq;

public sealed class LevelLogService
{
    // Токен новой строки. 
    private const string NEW_LINE = "NEW_LINE";

    public LevelLogService()
    {
    }

    [Inject]
    public IPlayer player { get; set; }

    [Inject]
    public Grid grid { get; set; }

    [Inject]
    public MechanicCellTrack mechanicCellTrack { get; set; }

    [Inject]
    public LevelConfig levelConfig { get; set; }

    /// <summary>
    /// Runs after the injected properties are set, so the assembler gets the injected grid and cell
    /// track; calling formatGridLayout before this point would fail.
    /// </summary>
    [PostConstruct]
    public void postConstruct()
    {
        gridLayoutAssembler = new GridLayoutAssembler(grid, mechanicCellTrack);
    }

    private StreamWriter OutputStream = null;
    private GridLayoutAssembler gridLayoutAssembler;

    [Deconstruct]
    void deconstruct()
    {
        // Setting it back to null makes later log calls no-ops instead of writes to a closed
        // stream.
        if (null != OutputStream)
        {
            OutputStream.Close();
            OutputStream = null;
        }
    }

    public void logFormat(string format, params object[] args)
    {
        string message = String.Format(format, args);
        log(message);
    }

    public void logTimeStamp(string message)
    {
        // H gives the hour without a leading zero, so a line reads like "[ 9:05:03] message".
        logFormat("[ {0:H:mm:ss}] {1}", DateTime.Now, message);
    }

    /// <summary>
    /// A null message writes only a line break; the turn loggers call it with no argument to leave
    /// a blank line before each entry.
    /// </summary>
    public void log(string message = null)
    {
        if (null != OutputStream)
        {
            OutputStream.WriteLine(message);
            OutputStream.Flush();
        }
    }

    public void logElementSwap(IElement element1, IElement element2)
    {
        if (element1 != null && element2 != null)
        {
            log(); // новая строка
            var playerTurnMessage = new PlayerTurnMessage();
            playerTurnMessage.swap = String.Format("{0} <> {1}", formatSwapElement(element1), formatSwapElement(element2));
            playerTurnMessage.comment = String.Format("{0} <> {1}", element1.Type, element2.Type);

            logPlayerTurn(playerTurnMessage);
        }
    }

    public void logBoosterAcvtivationByTap(IBoostable booster)
    {
        if (booster!=null)
        {
            log();
            var playerTurnMessage = new PlayerTurnMessage();
            playerTurnMessage.swap = String.Format("{0}", booster.BoosterType.ToString());
            playerTurnMessage.comment = "booster activated by tap";
            logPlayerTurn(playerTurnMessage);
        }
    }
    
    public void logHeadBoosterHit(IHandBooster handBooster, IElement element)
    {
        if (handBooster != null && element != null)
        {
            log(); // новая строка
            var playerTurnMessage = new PlayerTurnMessage();
            playerTurnMessage.swap = String.Format("{0} > {1}", handBooster.BoosterType.ToString(), formatSwapElement(element));
            playerTurnMessage.comment = String.Format("{0}", element.Type);

            logPlayerTurn(playerTurnMessage);
        }
    }

    /// <summary>
    /// JsonUtility would escape a real line break inside a string, so layouts carry the NEW_LINE
    /// token and it is replaced only after serialization.
    /// </summary>
    private string toJson(object obj)
    {
        var jsonString = UnityEngine.JsonUtility.ToJson(obj);
        return jsonString.Replace(NEW_LINE, Environment.NewLine);
    }

    private struct LayoutMessage
    {
        public string layout; // сплошные токены с новыми строками
    }


    private struct PlayerTurnMessage
    {
        public int turn;
        public int moves;
        public string swap;
        public string comment;
        public int level;
    }

    /// <summary>
    /// For 2 rows of 3 tokens a..f it returns " a,b,c" then "," plus NEW_LINE plus 11 spaces, then
    /// " d,e,f". The token stays literal until the text passes through toJson.
    /// </summary>
    public string formatGridLayout()
    {
        var assemblage = gridLayoutAssembler.Assemble();
        var columnCount = grid.ColumnCount;
        var rowCount = grid.RowCount;

        var layouts = new string[rowCount];
        for (int i = 0; i < rowCount; i++)
        {
            // Takes the assembled tokens as row-major rows of columnCount each; a shorter sequence
            // yields shorter or empty rows without error.
            var tokens = assemblage.Skip(i * columnCount).Take(columnCount).ToArray();
            layouts[i] = " " + String.Join(",", tokens);
        }

        string comma = "," + NEW_LINE + new string(' ', 11);
        return string.Join(comma, layouts);
    }

    public void logGridLayout()
    {
    }

    private string formatSwapElement(IElement element)
    {
        // Positions are written 1-based: row 0, column 4 becomes "(1,5)".
        return String.Format("({0:d},{1:d})", element.RC.row + 1, element.RC.column + 1);
    }

    private void logPlayerTurn(PlayerTurnMessage message)
    {
        // Level, turn and moves are read from the player at logging time, overwriting whatever the
        // caller left in these fields.
        message.level = (int)player.LevelNumber;
        message.turn = player.turnAttemptCount;
        message.moves = (int)player.Moves;
        var messageJson = toJson(message);
        logTimeStamp(messageJson);
    }
}
