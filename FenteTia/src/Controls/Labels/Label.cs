namespace FenteTia.Controls.Labels
{
    public class Label : System.Windows.Controls.Label
    {
    }
}
