namespace MMOC
{
	// How to edit properties by hand: ranman true = per element, false = by polygon.
	public class ProDia : MateriaDia
	{
		public ProDia()
		{
			this.radioButton1.Text = "Per element";
			this.radioButton2.Text = "By polygon";
			this.Name = "ProDia";
			this.Text = "Edit Properties";
		}
	}
}
