
/*
 * Carries one field, code, filled on construction by a keyed resource lookup.
 */
namespace ElmeVia.Modules.Modules
{
    public class FaceModel
    {
        public string code;
        public FaceModel()
        {
            code = "18820".GetCPTStrFromResource();
        }
    }
}
