/// <summary>
/// Six resource root categories: a general Root plus one root per asset kind.
/// </summary>
public enum ResourceRoot
{
    Root,

    JsonRoot,

    PrefabRoot,

    AnimationRoot,

    TextureRoot,
    
    AudioRoot,
}
