// Stand-in for CRI ADX2's CriAtom component: keeps the cue sheets added to it by name; loads no ACB/AWB file. Removing a sheet stops what plays from it, as releasing its ACB does.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	/// <summary>Adding a name already held keeps the held sheet instead of replacing it.</summary>
	public bool dontRemoveExistsCueSheet = false;

	List<CriAtomCueSheet> m_CueSheets = new List<CriAtomCueSheet>();

	public CriAtomCueSheet AddCueSheetInternal(string name, string acbFile, string awbFile, object binder)
	{
		CriAtomCueSheet sheet = GetCueSheetInternal(name);
		if (sheet != null)
		{
			if (dontRemoveExistsCueSheet) return sheet;
			m_CueSheets.Remove(sheet);
		}
		sheet = new CriAtomCueSheet(name, acbFile, awbFile);
		m_CueSheets.Add(sheet);
		return sheet;
	}

	public void RemoveCueSheetInternal(string name)
	{
		if (m_CueSheets.RemoveAll(s => s.name == name) == 0) return;
		foreach (CriAtomSource source in FindObjectsOfType<CriAtomSource>()) source.StopCueSheet(name);
	}

	public CriAtomCueSheet GetCueSheetInternal(string name)
	{
		return m_CueSheets.Find(s => s.name == name);
	}
}

/// <summary>A cue sheet held by CriAtom: its name and the files it names.</summary>
public class CriAtomCueSheet
{
	public readonly string name;
	public readonly string acbFile;
	public readonly string awbFile;

	public CriAtomCueSheet(string name, string acbFile, string awbFile)
	{
		this.name = name;
		this.acbFile = acbFile;
		this.awbFile = awbFile;
	}
}
