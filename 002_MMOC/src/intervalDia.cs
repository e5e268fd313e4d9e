namespace MMOC
{
	// Axis label step or tick interval (proData > 0).
	public class intervalDia : elementProDia
	{
		public intervalDia(float current) : base("Interval", current)
		{
			positive = true;
			this.Name = "intervalDia";
			this.Text = "Interval";
		}
	}
}
