/// <summary>
/// Holds an Albin together with a scene name, both set by the constructor.
/// </summary>
public record SaveFile
{
    public Albin albin;
    public string scene;

    public SaveFile(Albin albin, string scene)
    {
        this.albin = albin;
        this.scene = scene;
    }
}
