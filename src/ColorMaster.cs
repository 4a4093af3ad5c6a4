/// <summary>
/// The colours of the daily map (0 is none), by ProbabilityMasterData's colour column.
/// </summary>
public class ColorMaster
{
	public enum Color
	{
		YELLOW = ProbabilityMasterData.COLOR_YELLOW,
		BLUE = ProbabilityMasterData.COLOR_ORANGE,
		GREEN = ProbabilityMasterData.COLOR_PINK,
		RED = ProbabilityMasterData.COLOR_RED,
	}
}
