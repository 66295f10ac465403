namespace WelbeVia
{
    /// <summary>
    /// The picture info panel's button that was pressed.
    /// </summary>
    public enum ControlType
    {
        None,
        Sound,
        Remark,
        Position
    }

    public delegate void ControlChangedHandler(object sender, ControlType type, ImageFileDataTemplate data);
}
