/*
 * Carries one error result as a settable id and message string pair.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class ErrorData
    {
        public string id { get; set; }
        public string errorMessage { get; set; }
    }
}
