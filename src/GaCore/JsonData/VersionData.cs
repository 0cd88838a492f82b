/*
 * Property bag of app, cloud, region and version settings; the three virtual properties can be
 * overridden by a subclass.
 */
using System;

namespace GaCore.JsonData
{
public class VersionData
{
  public string AppId { get; set; }
  public string AppVersion { get; set; }
  public string Cloud { get; set; }
  public string EnvironmentVerion { get; set; }
  public virtual bool IsPersistent { get; set; }
  public virtual string Name { get; set; }
  public string Region { get; set; }
  public bool UseStrictMode { get; set; }
  public virtual string Version { get; set; }
}
}
