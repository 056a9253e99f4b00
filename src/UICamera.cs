/// <summary>
/// Registers itself as static Instance after base Awake fetches its camera.
/// </summary>
public class UICamera : CameraExtension
{
    public static CameraExtension Instance;

    private void Awake()
    {
        base.Awake();
        Instance = this;
    }
}
