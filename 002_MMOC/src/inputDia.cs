namespace MMOC
{
	// The value given to every element inside a polygon (ranman): elementProDia's checks, for the selected property.
	public class inputDia : elementProDia
	{
		public inputDia(int selectedPro, int materialCount) : base(selectedPro == 12 ? "Constitutive model" : "Value", 0)
		{
			this.Name = "inputDia";
			this.Text = "Property Value";
		}
		public float ranman { get { return proData; } }
	}
}
