/*
 * Carries a leaderboard query's filter type, starting position and entry limit, and formats them
 * as a readable string.
 */
namespace ZENTAVIO
{
  public class BaseLeaderboardFilter
  {
    public LeaderboardFilterType leaderboardType;
    public uint startRange;
    public uint maxEntries;
    
    /// <summary>
    /// With only a type given, the filter asks for one entry starting at position zero.
    /// </summary>
    public BaseLeaderboardFilter(LeaderboardFilterType filterType, uint startRange = 0, uint maxEntries = 1)
    {
      this.leaderboardType = filterType;
      this.startRange = startRange;
      this.maxEntries = maxEntries;
    }

    public override string ToString()
    {
      return "{ Type : " + leaderboardType + ", StartRange : " + startRange + ", MaxEntries : " + maxEntries + " }";
    }
  }
}
