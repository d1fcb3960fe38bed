namespace SharedState
{
    /// <summary>
    /// Process-wide untyped slots shared across the program. Readers must cast to whatever type the
    /// writer stored.
    /// </summary>
    class SharedValueStore
    {
        public static object StoredValue1;

        public static object StoredValue2;

        public static object StoredValue3;

        public static object StoredValue4;

        public static object StoredValue5;

        public static object StoredValue6;

        public static object StoredValue7;

        public static object StoredValue8;

        public static object StoredValue9;

        public static object StoredValue10;

        public static object StoredValue11;

        public static object StoredValue12;
    }
}
