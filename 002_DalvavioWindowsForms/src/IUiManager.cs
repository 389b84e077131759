namespace Dalvavio.Windows.Forms
{
    /// <summary>
    /// What owns the UI elements: it redraws them and keeps the one that the keys go to.
    /// </summary>
    public interface IUiManager
    {
        void TriggerVisualUpdateFor(UIElement element);

        UIElement FocusedElement { get; set; }
    }
}
