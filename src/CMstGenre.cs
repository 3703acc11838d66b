using UnityEngine;

public class CMstGenre
{
	public class CMstGenreData
	{
		public int id;
		public string name;
	}

	public CMstGenreData[] mst_genre = null;
	/// <summary>
	/// Returns the name of the first genre with the given ID, or an empty string when the array is
	/// null or no ID matches.
	/// </summary>
	public string GetGenreName(int a_mst_genre_id)
	{
		string name = string.Empty;
		if( mst_genre == null )
		{
			return name;
		}

		for( int i = 0; i < mst_genre.Length; ++i )
		{
			if( mst_genre[i].id == a_mst_genre_id )
			{
				name = mst_genre[i].name;
				break;
			}
		}

		return name;
	}
}
