namespace MelriZa.Model.Dtos.Settings
{

    /// <summary>
    /// Size and minimum size of a view's window.
    /// </summary>
    public class ViewSettings
    {
        public double WindowWidth { get; set; }
        public double WindowHeight { get; set; }
        public double MinWindowWidth { get; set; }
        public double MinWindowHeight { get; set; }
    }
}
