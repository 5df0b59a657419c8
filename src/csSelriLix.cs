/*
 * Runs a MonoBehaviour that talks to an ad server. Each Get_ method fills a POST form through
 * BaseData and starts iLoadWebText as a coroutine, tagged with an eWebText value as its return
 * index. The coroutine passes the trimmed reply or the error to OnLoadWebText. That method keeps
 * it in WebResult for display and, by index, rebuilds AdList from a pipe-separated list or opens a
 * returned link. Each listed icon is read from the persistentDataPath cache if present, otherwise
 * downloaded by iLoadWebTexture and saved by OnLoadWebTexture. Start replaces UserKey with the
 * Android ID, and OnGUI draws test buttons and the ad rows.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;
using System.Collections.Generic;
public class csSelriLix : MonoBehaviour {
	/// <summary>
	///  ＠ 에드몹Appkey
	/// </summary>
	public string AppKey   = "YOUR_APP_KEY";
	/// <summary>
	///  Unique UserID 
	/// </summary>
	private string UserKey = "SampleUser";
	/// <summary>
	///  Test String 
	/// Result Display 
	/// </summary>
	private string WebResult = string.Empty;
	/// <summary>
	///  ＠ IconURL
	/// </summary>
	public string BaseIconUrl   = "http://adserver.example/Icon";
	/// <summary>
	///  ＠ 동작URL
	/// </summary>
	public string BaseUrl       = "http://adserver.example:9696/Client/";
	/// <summary>
	///  ＠ AD 배너 리스트
	/// </summary>
	List<adItem> AdList = new List<adItem>();
	/// <summary>
	///  Web연결Image Return
	/// </summary>
	public IEnumerator iLoadWebTexture(int ReturnIndex,string TextureUrl)
	{
		// Without a form this is a plain GET of the icon URL.
		WWW www = new WWW(TextureUrl);
		// Suspends the coroutine until the download finishes or fails.
		yield return www;
		
		if (www.error == null) {
			OnLoadWebTexture(true,ReturnIndex,www.texture);
		} else {
			OnLoadWebTexture(false,ReturnIndex,null);
		}		
		// Disposed only after the callback has taken the texture.
		www.Dispose();
	}
	/// <summary>
	///  Web연결Text Return
	/// </summary>
	public IEnumerator iLoadWebText(int ReturnIndex,string Url,WWWForm wform)
	{
		WWW www = new WWW(Url,wform);
		yield return www;
		
		if (www.error == null) {
			// The body is decoded as UTF-8 and trimmed before being handed on.
			OnLoadWebText(true,ReturnIndex,System.Text.Encoding.UTF8.GetString(www.bytes).Trim());
		} else {
			OnLoadWebText(false,ReturnIndex,www.error);
		}
		
		www.Dispose();
	}
	#region --------------안드로이드 고유ID얻어오기 Android_ID()-----------------
	void GetAndroid_ID()
	{
		AndroidJavaClass Player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = Player.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaObject Resolver = activity.Call<AndroidJavaObject> ("getContentResolver");
		
		AndroidJavaClass Secure = new AndroidJavaClass("android.provider.Settings$Secure");   
		
		// Overwrites the default UserKey with the device's Android ID through Unity's Java bridge,
		// so requests sent after Start carry it.
		UserKey = Secure.CallStatic<string>("getString", Resolver, "android_id");
	}
	#endregion
	#region--------------Start시작-----------------------
	void Start () {
		GetAndroid_ID();
	}

	/// <summary>
	///  신규진행
	/// </summary>	
	public void OnApplicationPause(bool pause)
	{
		// Every resume from pause sends a reward check with RewardClear 1.
		if(pause)
		{
			//Pause Event
		}else{
			//UnPause Event
			Get_RewardCheck(1);
		}
	}
	#endregion
	#region ---------------OnLoadWebTexture//이미지연결Return-----------------
	/// <summary>
	///  OnLoadWeb 결과 이미지
	/// </summary>
	void OnLoadWebTexture(bool Success,int ReturnIndex,System.Object ReturnValue)
	{
		eWebText _ID = (eWebText)ReturnIndex;
		Debug.Log(Success+ "] OnLoadWebTexture:"+_ID);
		
		if(!Success)
		{
			Debug.Log("[Error] OnLoadWebTexture:"+ _ID);
			return;
		}else{
			// Texture indexes are offset by _ADTexture, so ReturnIndex 10002 maps to AdList[2].
			string FileName = IconCachePath(AdList[ReturnIndex-(int)eWebText._ADTexture].IconName);
			// A null path means the icon name resolves outside the cache folder; the texture is
			// then kept in memory but not written to disk.
			if(FileName != null)
			{
				SaveTextureFile(FileName,ReturnValue as Texture2D);
			}
			AdList[ReturnIndex-(int)eWebText._ADTexture].Texture = ReturnValue as Texture2D;
		}
	}

	/// <summary>
	///  Icon cache file path inside persistentDataPath, or null if the name leaves that folder
	/// </summary>
	private static string IconCachePath(string iconName) {
		try {
			string basePath = Path.GetFullPath(Application.persistentDataPath);
			// GetFullPath collapses segments such as "..", so a name like "../x.png" resolves to
			// the parent of the cache folder and fails the prefix test below.
			string fullPath = Path.GetFullPath(Application.persistentDataPath+"/"+iconName);
			// The trailing separator stops a sibling folder whose name merely begins with the base
			// name from passing as inside it.
			string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
			return fullPath.StartsWith(prefix, System.StringComparison.Ordinal) ? fullPath : null;
		} catch (System.ArgumentException) {
			return null;
		}
	}

	/// <summary>
	///  웹연결해서이미지 파일 저장 
	/// </summary>
	public static void SaveTextureFile(string fileName, Texture2D SaveImage) {
		// Always stored as PNG, whatever format the downloaded image had.
		byte[] bytes = SaveImage.EncodeToPNG(); 
		File.WriteAllBytes (fileName, bytes);	
	}
	/// <summary>
	///  이미지 파일 불러오기
	/// </summary>
	public static Texture2D LoadTextureFile(string fileName) {
		// The 4x4 size is only a placeholder; LoadImage resizes the texture to the decoded image.
		Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		byte[] bytes = File.ReadAllBytes (fileName);
		// Returns null when the file bytes are not a decodable image.
		if (!texture.LoadImage(bytes))
		{
			return null;
		}
		return texture;	
	}

	#endregion
	#region ------------OnLoadWebText//가져온Text결과-------------- 
	/// <summary>
	///  OnLoadWebText 결과
	/// </summary>		
	void OnLoadWebText(bool Success,int ReturnIndex,System.Object ReturnValue)
	{
		// On failure ReturnValue holds the error text, on success the reply body.
		string sReturn = (string)ReturnValue;
		eWebText _ID = (eWebText)ReturnIndex;
		sReturn = sReturn.Trim();
		
		WebResult = sReturn;
		if(!Success)
		{
			Debug.Log("[Error] OnLoadWebText:"+ _ID + " / "+ sReturn);
			return;
		}
		
		Debug.Log("OnLoadWebText:"+_ID + " / "+ Success + " / "+ sReturn);
		// The reply is pipe-separated: field 0 is a status, the rest depend on the request.
		string[] Returns = sReturn.Split ('|');
		switch (_ID) {
		case eWebText._GetList:
			// Status "0" leaves the current AdList untouched.
			if(Returns[0] == "0")
			{
				//GetList 데이터 정상없음
			}else{
				Debug.Log("OnLoadWebText:Log 출력");
				AdList.Clear();
				// Starts at 1 to skip the status field.
				for(int i=1;i<Returns.Count();i++)
				{
					// Fields under five characters after trimming are skipped, such as the empty
					// field produced by a trailing '|'.
					if(Returns[i].Trim().Length<5) continue;
					AdList.Add(new adItem(Returns[i]));

					// Count minus one is the item just added, whose position is also the offset
					// used for its icon download.
					string FileName = IconCachePath(AdList[AdList.Count()- 1].IconName);
					if(FileName == null || ! File.Exists(FileName) )
					{
						RevEventImage(AdList.Count()- 1,AdList[AdList.Count()- 1].IconName);
					}else{
						AdList[AdList.Count()- 1].Texture = LoadTextureFile(FileName);
					}
				}
			}
			break;
		case eWebText._Click:
			// The second field of a click reply is taken as the link to open.
			Application.OpenURL(Returns[1]);//Click Done
			break;
		case eWebText._GetReward:
			//GetReward Done
			break;
		}		
	}
	#endregion
	#region ---------IconImage불러오기 RevEventImage Icon Download & Save----------
	/// <summary>
	///  Icon Image Download
	/// </summary>		
	public void RevEventImage(int index,string FileName)
	{
		// For list position 3 the return index is 10003 and the URL is BaseIconUrl, a slash, then
		// the icon name.
		StartCoroutine(iLoadWebTexture((int)eWebText._ADTexture+index,this.BaseIconUrl+"/"+FileName));
	}
	#endregion
	#region ----------------웹접속 postGetData---------

	public void BaseData(WWWForm wform)
	{
		// Every request carries these two fields, so changing UserKey or AppKey affects all later
		// calls.
		wform.AddField( "UserKey", this.UserKey );
		wform.AddField( "AppKey", this.AppKey );		
	}
	/// <summary>
	///  GetList접속 데이터 가져오기
	/// </summary>		
	public void Get_GetList()
	{
		WWWForm wform = new WWWForm();
		BaseData(wform);
		
		StartCoroutine(iLoadWebText((int)eWebText._GetList,this.BaseUrl+"GetList.aspx",wform));
	}
	/// <summary>
	///  게임시작알림GameStart접속 데이터 가져오기
	/// </summary>
	public void Get_GameStart()
	{
		WWWForm wform = new WWWForm();
		BaseData(wform);
		
		StartCoroutine(iLoadWebText((int)eWebText._GetList,this.BaseUrl+"GameStart.aspx",wform));
	}
	/// <summary>
	///  웹접속 하여, 배너Click정보 가져오기
	///  CLICK.ASPX
	/// </summary>
	/// <param name="DestAppKey"></param>
	public void Get_Click(string DestAppKey)
	{
		WWWForm wform = new WWWForm();
		BaseData(wform);				
		wform.AddField( "DestAppKey", DestAppKey );
		StartCoroutine(iLoadWebText((int)eWebText._Click,this.BaseUrl+"Click.aspx",wform));
	}
	/// <summary>
	///  웹접속 하여, 보상 진행 확인
	///  REWARDCHECK.ASPX
	///  RewardClear   0:광고리스트만,1:적립완료 
	/// </summary>
	/// <param name="RewardClear">Reward clear.</param>
	public void Get_RewardCheck(int RewardClear)
	{
		WWWForm wform = new WWWForm();
		BaseData(wform);				
		wform.AddField( "RewardClear", RewardClear );
		StartCoroutine(iLoadWebText((int)eWebText._GetReward,this.BaseUrl+"RewardCheck.aspx",wform));
	}

	/// <summary>
	///  GetGameFeed
	///  게임내점수,랭킹등, 게임정보
	/// </summary>
	/// <param name="GameFeed">Game feed.</param>
	public void Get_GameFeed(int FeedType,string GameFeed)
	{
		WWWForm wform = new WWWForm();
		BaseData(wform);				
		wform.AddField( "FeedType", FeedType );
		wform.AddField( "GameFeed", GameFeed );
		StartCoroutine(iLoadWebText((int)eWebText._GameFeed,this.BaseUrl+"GameFeed.aspx",wform));
	}

	/// <summary>
	///  RankingFeed
	///  랭킹전송
	/// </summary>
	/// <param name="RankingFeed">Ranking score.</param>
	public void Get_RankingFeed(int RankingFeed)
	{
		WWWForm wform = new WWWForm();
		BaseData(wform);				
		wform.AddField( "RankingFeed",  RankingFeed);
		StartCoroutine(iLoadWebText((int)eWebText._RankingFeed,this.BaseUrl+"RankingFeed.aspx",wform));
	}
	#endregion ------ --------------
	#region --------리턴값 정리 열거형 -------
	/// <summary>
	/// Values serve as coroutine return indexes; _ADTexture is a base that keeps texture indexes
	/// (10000 plus list position) apart from the text request values.
	/// </summary>
	public enum eWebText
	{
		_Error = 0,
		_Click = 1,
		_Done = 2,
		_GetReward=3,
		_GetList=4,
		_GameFeed=5,
		_RankingFeed=6,
		_ADTexture =10000
	}
	#endregion
	#region-------------Test Field-------------
	/// <summary>
	/// Test screen: a left column of labels and buttons, and ad rows on the right.
	/// </summary>
	void OnGUI()
	{
		float y=50;
		float x =70;
		int count=0;

		GUI.Label( new Rect(0,y, 1000,100), "Appkey : "+ AppKey );
		// count advances by 70 per control, so the controls after the first label sit at 70, 140,
		// 210 and so on.
		count += (int)x;
		GUI.Label( new Rect(0,count, 1000,x),"AndroidId>"+UserKey);
		count += (int)x;
		if( GUI.Button( new Rect(0,count, 300,x) ,"프로그램시작\nGet_GameStart") )
		{
			Get_GameStart();
		}
		count += (int)x;
		if( GUI.Button( new Rect(0,count, 300,x) ,"리스트\n(GetList)") )
		{
			Get_GetList();//List 출력
		}
		count += (int)x;
		if( GUI.Button( new Rect(0,count, 300,x) ,"광고진행체크\nRewardCheck(0)") )
		{
			Get_RewardCheck(0);
		}
		count += (int)x;
		if( GUI.Button( new Rect(0,count, 300,x) ,"광고진행완료\nRewardCheck(1)") )
		{
			Get_RewardCheck(1);
		}
		count += (int)x;
		if( GUI.Button( new Rect(0,count, 300,x) ,"게임정보\nGameFeed('5 Level Up')") )
		{
			Get_GameFeed(1,"Level up 5");
		}
		count += (int)x;
		if( GUI.Button( new Rect(0,count, 300,x) ,"랭킹정보\nRankingFeed(100)") )
		{
			// The integer overload of Random.Range excludes the upper bound, giving 100 to 999.
			Get_RankingFeed(Random.Range(100,1000));//랭킹등록
		}
		count += (int)x;
		if( GUI.Button( new Rect(0,count, 300,x) ,"종료") )
		{
			Application.Quit();//종료
		}
		count += (int)x;		
		GUI.Label( new Rect(0,count, 1000,x),"Result>"+WebResult);
		int yy=0;
		// Each ad takes a 90-pixel band starting at y 100, with its icon at x 350, text at x 450
		// and a Click button at x 1000.
		foreach(adItem row in AdList)
		{
			GUI.Label( new Rect(450,100+yy,200,30),row.Name);
			GUI.Label( new Rect(450,130+yy,550,60),row.Introduce);
			if(GUI.Button(new Rect(1000,100+yy,75,75),"Click")){
				// Sends the row's AppKey as DestAppKey; the reply's link is opened in
				// OnLoadWebText.
				Get_Click(row.AppKey);
			}
			// Texture stays null until the cached file loads or the download completes.
			if(row.Texture != null)
			{
				GUI.DrawTexture(new Rect(350,100+yy,75,75),row.Texture);
			}
			yy+=90;
		}
	}
#endregion

}
