using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

/// <summary>
/// This script is used to capture screenshots for decorations (e.g. furniture) in a batch.
/// </summary>
public class CaptureThumbnailMain : MonoBehaviour
{
	/// <summary>
	/// Reader Class
	/// </summary>
	static StreamReader reader = null;
	static FileStream filestream = null;

	/// <summary>
	/// CAPTURE_STEP
	/// </summary>
	enum eCAPTURE_STEP
	{
		eLOAD_MODELLIST,	//---Load Model List Data ※Loop
		eINIT,				//---Init
		eLOAD_MODEL,		//---Load Model ※Loop
		eSET_UP,			//---SetUp Send Screenshot Button
		eCAPTURE,			//---Capture
		eCHECK,				//---Load Model Check
		eEND,				//---Text And Model End Check

		//---
		eIDLE,				//---Idle
	};

	/// <summary>
	/// Model List Info
	/// </summary>
	eCAPTURE_STEP m_step;			  //---
	string[] m_textFileString;		  //---ModelList FileName
	string[] m_modelFileString;		  //---ModelFile FileName
	Vector3 m_position;				  //---ModelPos
	Quaternion m_rotate;			  //---ModelRotate
	Vector3 m_scale;				  //---ModelScale
	/// <summary>
	/// Index of the next list file in m_textFileString; advanced only once a list loads.
	/// </summary>
	int m_textLoadCnt;				  //---
	/// <summary>
	/// Index of the next model in the current list; also advanced for models that fail to load.
	/// </summary>
	int m_modelLoadCnt;				  //---
	GameObject m_obj;				  //---Loaded DecorationsObject

	/// <summary>
	/// Capture ScreenShot Info
	/// </summary>
	string m_anchorName = "Anchor";	  //---AnchorObjectName
	// シーンの設定値が無いので、入力の隣の Output に png で書く
	public string m_outputPath = "../Tools/TSDTool/CaptureThumbnail/Output";		  //---OutputPath
	public string m_outputFileType = "png";   //---OutputFileType
	public string m_outputPrefix = "thumb_";		//---OutputImagePrefix
	/// <summary>
	/// Relative path, resolved against the process working directory.
	/// </summary>
	string m_inputPath = "../Tools/TSDTool/CaptureThumbnail/CaptureModelListData/"; //---InputPath
	string m_inputFileType = "txt";	  //---InputFileType
	string m_hideMaterialName = "skn_.*_body"; //---HideMaterialName
	/// <summary>
	/// Suffix Unity adds to a material's name once Renderer.material has made an instance of it.
	/// </summary>
	string m_hideMaterialNameOpt = " (Instance)"; //---HideMaterialName

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		//---ModelList FileName Get
		m_textFileString = Directory.GetFiles(m_inputPath, "*." + m_inputFileType, SearchOption.AllDirectories);

		//---No ModelList To AbnormalEnd
		if (m_textFileString.Length == 0)
		{
			//---[Debug]
			Debug.LogError("ModelListText is empty. Check " + m_inputPath);
		}

		//---OutputFolder Create
		Directory.CreateDirectory(m_outputPath);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		//---[Debug]
		Debug.Log(m_step);

		//---Func Serialize
		switch (m_step)
		{
			// One step runs per Update, so each model spans several frames: clear, load, place,
			// capture, check.
			case eCAPTURE_STEP.eLOAD_MODELLIST:	//---ModelListData Load Step

				//---Load ModelList?
				if (LoadModelList())
				{
					//---Func Model Init
					m_step = eCAPTURE_STEP.eINIT;
				}
				else
				{
					//---Last ModelList End
					m_step = eCAPTURE_STEP.eEND;
				}

				break;

			// Destroy takes effect at the end of the frame, so the previous model is gone before
			// the next one loads on a later Update.
			case eCAPTURE_STEP.eINIT:			//---Previous DestroyModel Step

				//---Func Destroy ObjectAnchor's Instantiated DecorationsObject
				if (DestroyAnchorChild())
				{
					//---DecorationsObjectsLoad
					m_step = eCAPTURE_STEP.eLOAD_MODEL;
				}
				else
				{
					//---Last ModelList End
					m_step = eCAPTURE_STEP.eEND;
				}

				break;

			// A failed load has already advanced m_modelLoadCnt, so eCHECK skips that model rather
			// than retrying it.
			case eCAPTURE_STEP.eLOAD_MODEL:		//---LoadModel Step

				//---Func DecorationsObjectLoad
				if (LoadModel())
				{
					//---Step Setup SendScreenBtn
					m_step = eCAPTURE_STEP.eSET_UP;
				}
				else
				{
					//---Step Check PreviousModel
					m_step = eCAPTURE_STEP.eCHECK;
				}

				break;

			case eCAPTURE_STEP.eSET_UP:			//---SetUp Step Capture

				//---Func Setup DeconstionObjects
				Setup();

				//---Step Send Capture
				m_step = eCAPTURE_STEP.eCAPTURE;

				break;

			// LoadModelList has already advanced m_textLoadCnt, so the current list is at index
			// m_textLoadCnt-1. Each list gets a subfolder named after its file, e.g. chairs.txt
			// gives m_outputPath/chairs.
			case eCAPTURE_STEP.eCAPTURE:		//---Capture Step PreviousModel

				//---Create OutputSubFolder
				string folderName = System.IO.Path.GetFileNameWithoutExtension(m_textFileString[m_textLoadCnt-1]);
				string folderPath = m_outputPath + "/"
					+ folderName;

				//---SubFolderExists
				if (!Directory.Exists(folderPath))
				{
					Directory.CreateDirectory(folderPath);
				}

				//---Capture EndName OutputSet
				string captureName = folderPath + "/"
					+ m_outputPrefix + m_obj.name + "." + m_outputFileType;

				//---Capture
				Application.CaptureScreenshot(captureName);

				//---Step Check PreviousModel
				m_step = eCAPTURE_STEP.eCHECK;

				break;

			case eCAPTURE_STEP.eCHECK:			//---Check Step

				//---Next ModelFileCheck
				if (Check())
				{
					//---Step DestroyModel
					m_step = eCAPTURE_STEP.eINIT;
				}
				else
				{
					//---Step LoadModelFileString
					m_step = eCAPTURE_STEP.eLOAD_MODELLIST;
				}

				break;

			case eCAPTURE_STEP.eEND:			//---End Step

				//---Close Stream Reader
				if (reader != null) reader.Close();
				if (filestream != null) filestream.Close();

				//---Step Idle
				m_step = eCAPTURE_STEP.eIDLE;

				break;

			// eIDLE lands here and stays; OnGUI then draws the completion notice.
			default:							//---
				break;
		}
	}

	/// <summary>
	/// Destroies the anchor child.
	/// </summary>
	/// <returns><c>true</c>, if anchor child was destroyed, <c>false</c> otherwise.</returns>
	bool DestroyAnchorChild()
	{
		//---ObjectAnchor
		GameObject anchor = GameObject.Find(m_anchorName);

		//---No ObjectAnchor ReturnFalse
		if (anchor == null)
		{
			//---[Debug]
			Debug.LogError("Camera-Anchor Not Found !");

			//---ReturnFalse
			return false;
		}

		//---Roop ObjectAnchor's DecentConstionObject
		foreach (Transform child in anchor.transform)
		{
			//---Destroy DecentConstionObject
			Destroy(child.gameObject);
		}

		//---ReturnTrue
		return true;
	}

	/// <summary>
	/// Loads the model list.
	/// </summary>
	/// <returns></returns>
	bool LoadModelList()
	{
		//---FileMax Check
		if (m_textLoadCnt >= m_textFileString.Length)
		{
			//---ReturnFalse
			return false;
		}

		//---Open ModelList
		filestream = new FileStream(m_textFileString[m_textLoadCnt], FileMode.Open, FileAccess.Read);
		// The first loop below only counts lines so the arrays can be sized before the lines are
		// split.
		reader = new StreamReader(filestream);

		//---File LineCount(止め)
		int line = 0;

		//---End File LineRoop
		while (!reader.EndOfStream)
		{
			//---Read Line
			string temp = reader.ReadLine();

			//---Line+(止め)
			line++;
		}

		//---Stream Pos ReturnHead
		filestream.Seek(0, SeekOrigin.Begin);

		//---Param Num False
		if (line <= 3)
		{
			//---ReturnFalse
			return false;
		}

		//---FileName And TransformString(position,rotate,scale) 
		string[][] modelListString = new string[line][];
		// The first three lines are position, Euler rotation and scale; every later line is one
		// model, so five lines give two models. A file of three lines or fewer returned false
		// above, which Update treats as the end of the whole run.
		line -= 3;
		// Only the first comma field of each model line is kept, as a Resources path.
		m_modelFileString = new string[line];

		//---ExportLine(止め)
		int count2 = 0;

		//---End File LineRoop
		while (!reader.EndOfStream)
		{
			//---Read Line
			string temp = reader.ReadLine();

			//---TextListStirng To FileName And TransformString
			modelListString[count2] = temp.Split(","[0]);

			//---ExportLine+1
			count2++;
		}

		//---Output Transform
		m_position = new Vector3(float.Parse(modelListString[0][0]), float.Parse(modelListString[0][1]), float.Parse(modelListString[0][2]));
		// Rotation is read as Euler angles in degrees. float.Parse throws on a non-numeric field,
		// and a line with fewer than three fields throws on indexing.
		m_rotate = Quaternion.Euler(new Vector3(float.Parse(modelListString[1][0]), float.Parse(modelListString[1][1]), float.Parse(modelListString[1][2])));
		m_scale = new Vector3(float.Parse(modelListString[2][0]), float.Parse(modelListString[2][1]), float.Parse(modelListString[2][2]));

		//---Output ModelListString
		for (int i = 0; i < m_modelFileString.Length; i++)
		{
			//---Output Prefab Name
			m_modelFileString[i] = modelListString[i+3][0];
		}

		//---Text Load+1(止め)
		m_textLoadCnt++;

		//---ModelCnt Rest
		m_modelLoadCnt = 0;

		//---ReturnTrue
		return true;
	}

	/// <summary>
	/// Loads the model.
	/// </summary>
	/// <returns></returns>
	bool LoadModel()
	{
		//---FileMax Check
		if (m_modelLoadCnt >= m_modelFileString.Length)
		{
			//---ReturnFalse
			return false;
		}

		//---Load DecorationsObject
		string modelFileName = m_modelFileString[m_modelLoadCnt];

		//---[Debug]
		Debug.Log("Load:" + modelFileName);

		//---DecentionObject Global
		UnityEngine.Object loaded = Resources.Load(modelFileName);
		m_obj = loaded != null ? Instantiate(loaded) as GameObject : null;

		//---No DecentionObject ReturnFalse
		if (m_obj == null)
		{
			//---[Debug]
			Debug.LogError("Load Failed. Check " + modelFileName);

			//---Skip Failed Model
			m_modelLoadCnt++;

			//---ReturnFalse
			return false;
		}

		//---RemoveCloneString FromName(止め)
		m_obj.name = m_obj.name.Replace("(Clone)", string.Empty);

		//---Model Load+1(止め)
		m_modelLoadCnt++;

		//---ReturnTrue
		return true;
	}

	/// <summary>
	/// Check this instance.
	/// </summary>
	/// <returns></returns>
	bool Check()
	{
		//---ReturnResul
		return m_modelLoadCnt < m_modelFileString.Length;
	}

	/// <summary>
	/// Setup this instance.
	/// </summary>
	void Setup()
	{
		//---ObjectAnchor
		GameObject anchor = GameObject.Find(m_anchorName);

		//---Decoration Set Anchor
		m_obj.transform.parent = anchor.transform;

		//---Decoration Parent Local Info
		m_obj.transform.localPosition = Vector3.zero;
		// Zeroing local position and rotation puts the model exactly on the anchor, so the list's
		// transform set on the anchor places every model of that list alike.
		m_obj.transform.localRotation = Quaternion.identity;

		//---Anchor Local Info
		anchor.transform.localPosition = m_position;
		anchor.transform.localRotation = m_rotate;
		anchor.transform.localScale = m_scale;

		//---Texture+Alpha Mat Hide If Alpha ScreenShot CaptureCam
		SetHideObjectDeep(m_obj);

		//---Enable Display Decentionobject Global
		m_obj.SetActive(true);
	}

	/// <summary>
	/// Sets the hide object deep.
	/// </summary>
	/// <param name="a_obj">A object.</param>
	void SetHideObjectDeep(GameObject a_obj)
	{
		//---ModelList Decention Display PrefabsObject TransformLoop
		foreach (Transform child in a_obj.transform)
		{
			//---Texture+Alpha Mat Hide If Alpha ScreenShot CaptureCam
			SetHideObject(child.gameObject);

			//---RoopRecursion
			SetHideObjectDeep(child.gameObject);
		}
	}

	/// <summary>
	/// Sets the hide object.
	/// </summary>
	/// <param name="a_obj">A object.</param>
	void SetHideObject(GameObject a_obj)
	{
		//---Renderer Judge(If No Renderer Return)
		if (a_obj.GetComponent<Renderer>() == null)
		{
			return;
		}

		//---Material's Name
		string name = a_obj.GetComponent<Renderer>().material.name;

		//---SkinnedMeshName ReToMaterialRegular
		string matName = m_hideMaterialName;
		string matName2 = m_hideMaterialName + m_hideMaterialNameOpt;

		//---Hide NameMatch Object
		if (Regex.IsMatch(name, matName) || name == matName2)
		{
			//---Object Inactive
			a_obj.SetActive(false);
		}
	}

	/// <summary>
	/// Draws only once the run has reached eIDLE.
	/// </summary>
	public void OnGUI()
	{
		//---ScreenShot SendButton Idle
		if (m_step != eCAPTURE_STEP.eIDLE)
		{
			//---ReturnFalse
			return;
		}

		//---ButtonButtonMessage
		var stb = new StringBuilder();
		stb.Append("Capture Is End !!");

		//---BGWidth
		float width = 120;

		//---BGHeight
		float height = 32;

		//---Position
		float x = (Screen.width / 2) - (width / 2);
		// Centred box: on 1920x1080, x = 960 - 60 = 900 and y = 540 - 16 = 524.
		float y = (Screen.height / 2) - (height / 2);

		//---HiddenPanel
		GUI.Box(new Rect(x, y, width, height), string.Empty);

		//---MemoryMessageDraw
		GUI.Label(new Rect(x + 8, y + 5, width, height), stb.ToString());
	}
}
