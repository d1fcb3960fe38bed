/*
 * Defines log severity levels, ordered from least to most severe.
 */
namespace EvlaVan.Common
{
    /// <summary>
    /// Values rise by one from DEBUG at 0 to CRITICAL at 4.
    /// </summary>
    public enum LogLevel { DEBUG = 0, NORMAL, WARNING, ERROR, CRITICAL};

}
