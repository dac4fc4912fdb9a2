/*
 * Loads station_count.csv once and returns its Max Image Difference entry for a station count,
 * keyed as Station Count plus the number, such as Station Count 3.
 */
namespace Seltalia.Crazytv.GameState
{
  using Seltalia.Util.IO;

  public class StationCountData
  {
    const string ROW_PREFIX = "Station Count ";

    private Table table;

    public StationCountData()
    {
      table = GameSettings.Instance.LoadDataTable("station_count.csv");
    }

    public int GetMaxImageDifference(int stationCount)
    {
      return table.GetInt("Max Image Difference", ROW_PREFIX + stationCount);
    }
  }
}
