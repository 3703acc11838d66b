/*
 * Data holder: an array of ID, Limit and Text entries.
 */
using UnityEngine;

public class CYearCheckParam
{
	public CYearCheckParamData[] year_check_param;

	public CYearCheckParam(){

	}

	public class CYearCheckParamData {
		public int ID;
		public int Limit;
		public string Text;
	}
}
