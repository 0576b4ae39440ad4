namespace ElneRex.UI
{
    /// <summary>
    /// A listener registered with cUIBackButtonManager. On a back press the listeners are asked
    /// newest first; returning true consumes the press so older listeners do not see it.
    /// </summary>
    public interface IUIBackButtonListener
    {
        bool BackButtonPressed();
    }
}
