/*
 * Plain carrier of two strings; both properties stay null until set.
 */
namespace ObleTra.API.BossUploadManager
{
    public class EmpSkillResultParam
    {
        public string empNo { get; set; }
        public string projectList { get; set; }
    }
}
