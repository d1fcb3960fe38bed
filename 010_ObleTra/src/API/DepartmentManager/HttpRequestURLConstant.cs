// Names APIDeleteOperDepartment.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.DepartmentManager
{
    public static class HttpRequestURLConstant
    {
        public const string URL_UPLOAD_OPER_DEPARTMENT_ASSORTED_DELETE = "URL_UPLOAD_OPER_DEPARTMENT_ASSORTED_DELETE";
    }
}
