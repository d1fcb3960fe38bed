namespace JalvaRex.API.UploadTable
{
    /// <summary>
    /// Fields default to empty strings so serialization never emits null.
    /// </summary>
    public class TableTypeParam
    {
        public string name;
        public string no;

        public TableTypeParam()
        {
            name = "";
            no = "";
        }
    }
}
