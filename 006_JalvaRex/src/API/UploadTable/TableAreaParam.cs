/*
 * Holds the name and no of a table area, both defaulting to empty strings.
 */
namespace JalvaRex.API.UploadTable
{
    public class TableAreaParam
    {
		public string name;
		public string no;
        public TableAreaParam()
        {
            name = "";
            no = "";
        }
	}
}
