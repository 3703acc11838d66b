/// <summary>
/// Holds rows linking an app scene id to a notification place id.
/// </summary>
public class CMstNotificationScene
{
    public CMstNotificationScene.CMstNotificationSceneData[] mst_notification_scene;

    public class CMstNotificationSceneData
    {
        public int id;

        public int mst_appli_scene_id;

        public int mst_notification_place_id;
    }
}
