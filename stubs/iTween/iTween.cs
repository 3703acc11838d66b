// Stand-in for the iTween tween library: only its ease-type names, which the game hands to CFadeManager.FadeOut where the fade type (an int) goes; easeInQuad, iTween's first ease, is 0, the normal fade.
public static class iTween
{
	public static class EaseType
	{
		public const int easeInQuad = 0;
	}
}
