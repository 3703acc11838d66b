using UnityEngine;

/// <summary>
/// Reports, per frame, whether touch number a_iNum is down, has just begun or has just ended, using
/// Unity's touch input. When that touch does not match, it falls back to the left mouse button.
/// </summary>
public class CTouch: CSingleton<CTouch>
{
	public bool GetTouch(int a_iNum)
	{
		bool	ret = false;
		
        for (int num = 0; num < Input.touchCount; num++)
            {
            
            // Only the touch at index a_iNum is examined; an index at or past touchCount skips
            // straight to the mouse check.
            if (a_iNum != num) continue;
            
            Touch touch = Input.GetTouch(num);
            if (touch.phase == TouchPhase.Began ||
                    touch.phase == TouchPhase.Stationary ||
                    touch.phase == TouchPhase.Moved)
                {
                    ret = true;
                    break;
                }
            
            }
            if (ret == false)
            {
                // The non-short-circuit | evaluates both calls, and the result is the same as with
                // ||: true on the press frame or while the button is held.
                ret = Input.GetMouseButtonDown(0) | Input.GetMouseButton(0);
            }
            
            return ret;
	}
	
	public bool GetTouchBegan(int a_iNum)
	{
		bool	ret = false;
		
        for (int num = 0; num < Input.touchCount; num++)
            {
            
            if (a_iNum != num) continue;
            
            Touch touch = Input.GetTouch(num);
            if (touch.phase == TouchPhase.Began)
                {
                    ret = true;
                    break;
                }
            
            }
            if (ret == false)
            {
                ret = Input.GetMouseButtonDown(0);
            }
            
            return ret;
	}
	
	public bool GetTouchEnded(int a_iNum)
	{
		bool	ret = false;
		
        for (int num = 0; num < Input.touchCount; num++)
            {
            if (a_iNum != num) continue;
            
            Touch touch = Input.GetTouch(num);
            // A touch in the Canceled phase does not count as ended here.
            if (touch.phase == TouchPhase.Ended)
                {
                    ret = true;
                    break;
                }
            
            }
            if (ret == false)
            {
                ret = Input.GetMouseButtonUp(0);
            }
            
            return ret;
	}
}
