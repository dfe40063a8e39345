namespace BelmeZa {
  /// <summary>
  /// The engine-side severity values, numbered as log4net's levels so that LevelExtensions converts
  /// both ways.
  /// </summary>
  public enum LevelValues {
    Undefined = 0,
    All = int.MinValue,
    Debug = 30000,
    Info = 40000,
    Warn = 60000,
    Error = 70000,
    Fatal = 110000,
    Off = int.MaxValue
  } // enum
} // namespace
