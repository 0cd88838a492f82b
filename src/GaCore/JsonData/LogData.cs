/*
 * Plain property bag holding one log entry's level and text strings.
 */
namespace GaCore.JsonData
{
public class LogData
{
  public string Level { get; set; }
  public string Text { get; set; }
}
}
