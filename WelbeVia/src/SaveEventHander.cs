namespace WelbeVia
{
    /// <summary>
    /// Raised after a picture's analysers are saved to its file.
    /// </summary>
    public delegate void SaveEventHander(object sender, ImageFileDataTemplate data);
}
