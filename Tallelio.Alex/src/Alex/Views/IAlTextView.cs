namespace Tallelio.Alex.Views
{
	/// <summary>
	/// A view that shows text (AlTextView, RMCTextView); it needs nothing beyond IAlView.
	/// </summary>
	public interface IAlTextView : IAlView
	{
	}
}
