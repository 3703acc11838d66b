/// <summary>
/// Holds notification place rows pairing a place name with an animation name.
/// </summary>
public class CMstNotificationPlace
{
    public CMstNotificationPlace.CMstNotificationPlaceData[] mst_notification_place;

    public class CMstNotificationPlaceData
    {
        public int id;

        public string place_name;

        public string animation_name;
    }
}
