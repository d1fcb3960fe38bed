/*
 * Holds four independently settable integer counts; nothing here validates them or ties
 * AllJiShiCount to the others.
 */
namespace ElmeVia.Modules.ClockTelegraph
{
    // 电子钟所需技师数量模型
    public class TechnicianArrangementModel
    {
        public int MaleJiShiCount { get; set; }
        public int FeMaleJiShiCount { get; set; }
        public int AnyJiShiCount { get; set; }
        public int AllJiShiCount { get; set; }
    }
}
