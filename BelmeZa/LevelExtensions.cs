/*
 * Converts between the LevelValues enum and log4net Level objects. A fixed table maps each enum
 * member to its Level, and the reverse direction casts the Level's numeric value.
 */
using System.Collections.Generic;
using log4net.Core;

namespace BelmeZa {
  public static class LevelExtensions {
    /// <summary>
    /// Undefined maps to null, so ToLevel can return null for it.
    /// </summary>
    private static readonly Dictionary<LevelValues, Level> mLevelMap = new Dictionary<LevelValues, Level> { { LevelValues.Undefined, null },
                                                                                                            { LevelValues.All, Level.All },
                                                                                                            { LevelValues.Debug, Level.Debug },
                                                                                                            { LevelValues.Info, Level.Info },
                                                                                                            { LevelValues.Warn, Level.Warn },
                                                                                                            { LevelValues.Error, Level.Error },
                                                                                                            { LevelValues.Fatal, Level.Fatal },
                                                                                                            { LevelValues.Off, Level.Off } };

    /// <summary>
    /// The indexer throws KeyNotFoundException for any enum value missing from the table.
    /// </summary>
    public static Level ToLevel(this LevelValues vLevelValue) { return mLevelMap[vLevelValue]; }

    /// <summary>
    /// The cast never fails; a number with no LevelValues member yields an unnamed enum value.
    /// </summary>
    public static LevelValues ToLevelValue(this Level vLevel) { return (LevelValues) vLevel.Value; }
    /// <summary>
    /// True for every value except Undefined, including out-of-range ones.
    /// </summary>
    public static bool IsDefined(this LevelValues vLevel) { return (LevelValues.Undefined != vLevel); }
  } // class
} // namespace
