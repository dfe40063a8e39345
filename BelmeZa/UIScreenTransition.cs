namespace BelmeZa
{
    /// <summary>
    /// @deprecated
    /// </summary>
    [System.Obsolete("Any UIScreen can be used as a ScreenTansition now.")]
    public class UIScreenTransition : UIScreen
    { }
}
