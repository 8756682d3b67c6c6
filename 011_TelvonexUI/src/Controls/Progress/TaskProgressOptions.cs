namespace Telvonex.UI.Controls.Progress
{
    /// <summary>
    /// What the task progress dialog shows: its title and the description of the running work.
    /// </summary>
    public class TaskProgressOptions
    {
        public string Title { get; set; }

        public string Description { get; set; }
    }
}
