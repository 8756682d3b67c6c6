namespace IxtaLin.ActionRules.Schedules
{
    /// <summary>
    /// A recurring schedule on the device: its id, name and iCalendar definition.
    /// </summary>
    public class Schedule
    {
        public Schedule(string id, string name, string scheduleDefinition)
        {
            this.Id = id;
            this.Name = name;
            this.ScheduleDefinition = scheduleDefinition;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string ScheduleDefinition { get; private set; }
    }
}
