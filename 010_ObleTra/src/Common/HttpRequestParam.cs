/*
 * Carries a request's JSON payload, message id and record model, plus one endpoint path.
 */
namespace ObleTra.Common
{
  public   class HttpRequestParam
    {
        public const string ZENRAREN_ACCESS_GATE_DOOR_MD = "/api/zenraren_access_gate_door_md";

        public string jsonParam;

        public string msgId;

        public GarviTro.web_sjscjl jlModel;


    }
}
