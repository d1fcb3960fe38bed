namespace GarviTro.Common
{
    /// <summary>
    /// The environment the program runs in. The program sets it at start; BaseWebManager picks
    /// the web and message-queue addresses by it.
    /// </summary>
    public class EnvironmentHelper
    {
        public static EnvironmentType CurrentEnvironment { get; set; }
    }
}
