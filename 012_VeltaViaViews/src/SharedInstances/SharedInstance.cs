namespace SharedInstances
{
    internal class SharedInstance
    {
        /// <summary>
        /// Created once when the type is initialized, so every caller of Instance gets this same
        /// object.
        /// </summary>
        private static SharedInstance instance = new SharedInstance();
public static SharedInstance Instance {
            get
            {
                return instance;
            }
        }
    }
}
