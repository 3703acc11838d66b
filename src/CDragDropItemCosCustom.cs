/*
 * Drag-drop item variant. When cloneOnDrag is set, StartDragging duplicates the pressed item,
 * hands the active touch to the clone so the clone is what gets dragged, and copies the costume
 * data from this object's CCostumeIcon to the clone's. Without cloning, it drags the object
 * itself. Release lets other code end a drag by calling OnDragDropRelease on this object.
 */
using UnityEngine;

public class CDragDropItemCosCustom : UIDragDropItem
{
    protected override void StartDragging()
    {
        if (!interactable) return;

        if (!mDragging)
        {
            if (cloneOnDrag)
            {
                int num = UICamera.dragCount;

                // Cloning is skipped while more than one drag is in progress.
                if (num > 1) return;

                mPressed = false;

                GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
                clone.transform.localPosition = transform.localPosition;
                clone.transform.localRotation = transform.localRotation;
                clone.transform.localScale = transform.localScale;

                UIButtonColor bc = clone.GetComponent<UIButtonColor>();
                if (bc != null) bc.defaultColor = GetComponent<UIButtonColor>().defaultColor;

                // The touch's current, pressed, dragged and last targets are moved to the clone
                // only if this object holds the press.
                if (mTouch != null && mTouch.pressed == gameObject)
                {
                    mTouch.current = clone;
                    mTouch.pressed = clone;
                    mTouch.dragged = clone;
                    mTouch.last = clone;
                }

                CDragDropItemCosCustom dds = clone.GetComponent<CDragDropItemCosCustom>();
                dds.mTouch = mTouch;
                dds.mPressed = true;
                dds.mDragging = true;

                dds.Start();
                dds.OnDragDropStart();


                CCostumeIcon myIcon = GetComponent<CCostumeIcon>();
                CCostumeIcon cloIcon = clone.GetComponent<CCostumeIcon>();
                cloIcon.m_Wear = myIcon.m_Wear;
                cloIcon.m_MstWear = myIcon.m_MstWear;



                if (UICamera.currentTouch == null)
                {
                    UICamera.currentTouch = mTouch;
                }

                // This object drops its touch reference and is told that press and hover ended,
                // leaving the clone as the only dragged object.
                mTouch = null;

                // We don't want to continue processing this object anymore
                UICamera.Notify(gameObject, "OnPress", false);
                UICamera.Notify(gameObject, "OnHover", false);
            }
            else
            {
                mDragging = true;
                OnDragDropStart();
            }
        }
    }

    public void Release()
    {
        OnDragDropRelease(gameObject);
    }
}
