/*
 * Turns a costume color id into a Unity Color built from the stored 0 to 255 channel values.
 */
using UnityEngine;

public class CMstWearColor
{
    public CMstWearColor.CMstWearColorData[] mst_wear_color;

    public class CMstWearColorData
    {
        public int id;

        public string name;

        public int color_red;

        public int color_green;

        public int color_blue;
    }

    public Color GetColor(int a_colorID)
    {
        // This opaque white is returned unchanged when the table is null or the id is not found.
        Color result = new Color(1f, 1f, 1f, 1f);
        if (this.mst_wear_color != null)
        {
            CMstWearColor.CMstWearColorData[] array = this.mst_wear_color;
            for (int i = 0; i < array.Length; i++)
            {
                CMstWearColor.CMstWearColorData colorData = array[i];
                if (a_colorID == colorData.id)
                {
                    // Each channel is scaled to the 0 to 1 range: a stored 255 gives 1.0 and 128
                    // gives about 0.502.
                    result.r = (float)colorData.color_red / 255f;
                    result.g = (float)colorData.color_green / 255f;
                    result.b = (float)colorData.color_blue / 255f;
                    // Ids of 1 or below get full transparency even when their row exists. Every
                    // other matched id is fully opaque.
                    if (a_colorID <= 1)
                    {
                        result.a = 0f;
                    }
                    else
                    {
                        result.a = 1f;
                    }
                    break;
                }
            }
        }
        return result;
    }
}
