/// <summary>
/// MonoBehaviour を持たないシングルトンの基底。Instance は最初に使われた時に作られる。
/// </summary>
public class CSingleton<T> where T : class, new()
{
	private static T m_Instance;

	public static T Instance
	{
		get
		{
			// Created on the first read of Instance; later reads return that same object.
			if (m_Instance == null)
			{
				m_Instance = new T();
			}
			return m_Instance;
		}
	}
}
