/// <summary>
/// The camera that shows the game; reached through Instance as UICamera's is.
/// </summary>
public class GameCamera : CameraExtension
{
    public static CameraExtension Instance;

    private void Awake()
    {
        base.Awake();
        Instance = this;
    }
}
