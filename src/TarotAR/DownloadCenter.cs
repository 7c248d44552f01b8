/*
 * Keeps a local cache of downloadable content in step with a web server by comparing a version
 * field in a local and a web check file. When the two versions differ, StartDownloadIE runs
 * CheckJsonIE once per DataURLInfo entry, which reads that type's web manifest, compares MD5
 * values with files on disk and queues mismatches in DownloadFileList. The queued files are
 * downloaded into per-type Temp folders, then copied into the live folders; the manifests and the
 * web check file are written next, and the Temp folders are deleted last. Failures go through
 * ErrorMessage, which retries automatically on a delay before handing off to RetryWindows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TarotAR;
using BelteMex.Network;
using BelteMex.Extension;
using UnityEngine.UI;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Net.Sockets;
using BelteMex.Tween;

namespace TarotAR
{
	public class DownloadCenter : MonoBehaviour {
		#region 類別

		/// <summary>
		/// One queued download: the URL, the final local path and the Temp path it is first written
		/// to.
		/// </summary>
		public class CenterList
		{
			public string WebList;
			public string localList;
			public string localTempList;
		}

		/// <summary>
		/// Describes one downloadable content type; AutoSetPath must run, via AutoSetWebLink,
		/// before its derived paths are used.
		/// </summary>
		[System.Serializable]
		public class DataTypeURL
		{
			public string TypeName;
			public string FileNameExtension;
			public string JsonName;
			public string LocalFolder;
			public string WebMainFolder;
			/// <summary>
			/// Only the length is read: any non-empty array makes the web manifest name carry a
			/// platform prefix.
			/// </summary>
			public OSList[] SubOSFolder;

			public string LocalCacheFolder = "Download";

			public string DownloadWebURL = "http://download.example:431/download/Tarot_AR";

			/// <summary>
			/// The fields from here to LocalTempPath are filled in by AutoSetPath, so values set in
			/// the Inspector are overwritten.
			/// </summary>
			[SerializeField]
			[Header("Auto Generation")]
			public string LocalJsonPath;
			public string WebJsonPath;
			public string LocalPath;
			public string WebPath;
			public string LocalTempPath;


			public bool OnLanguages;

			public void AutoSetPath()
			{
				LocalJsonPath = AsFolder(DownloadCachePath) + AsFolder(JsonName);
				if( SubOSFolder.Length == 0 )
					WebJsonPath = AsFolder(DownloadWebURL)  + AsFolder(WebMainFolder) + JsonName + ".json";
				else
					if( OS_Str(Application.platform) == "iOS" )
					WebJsonPath = AsFolder(DownloadWebURL)  + AsFolder(WebMainFolder) + OS_Str(Application.platform).ToUpper() + "_" + JsonName + ".json";
				else
					WebJsonPath = AsFolder(DownloadWebURL)  + AsFolder(WebMainFolder) + OS_Str(Application.platform) + "_" + JsonName + ".json";

				// LocalTempPath is nested inside LocalPath, so deleting Temp later leaves the live
				// files in place.
				LocalPath = AsFolder(DownloadCachePath) + AsFolder(LocalFolder) ;
				LocalTempPath = LocalPath + AsFolder("Temp");
				WebPath = AsFolder(DownloadWebURL)  + AsFolder(WebMainFolder);
			}

			/// <summary>
			/// Cache root for this type, built from LocalCacheFolder; the outer class has the same
			/// switch built from CheckFileSetFolder.
			/// </summary>
			string DownloadCachePath 
			{ 
				get{
					switch (Application.platform) {
					case RuntimePlatform.MacOSXPlayer:
					case RuntimePlatform.OSXEditor:
					case RuntimePlatform.WindowsPlayer:
					case RuntimePlatform.WindowsEditor:
					case RuntimePlatform.LinuxPlayer:
						// On desktop builds the cache sits beside the Data folder, in the parent
						// of Application.dataPath, with backslashes turned into forward slashes.
						return System.IO.Directory.GetParent (Application.dataPath).FullName.Replace ('\\', '/') + "/" + LocalCacheFolder + "/";

					case RuntimePlatform.WebGLPlayer:
						return Application.dataPath + "/" + LocalCacheFolder + "/";

					case RuntimePlatform.Android:

						return System.IO.Path.Combine (Application.persistentDataPath, LocalCacheFolder) + "/";

					case RuntimePlatform.IPhonePlayer:

						return System.IO.Path.Combine (Application.persistentDataPath, LocalCacheFolder) + "/";

					default:
						return Application.dataPath + "/" + LocalCacheFolder + "/";
					}
				} 
			}

			/// <summary>
			/// Gives the platform tag used in manifest names and Model folder names; platforms with
			/// no case get an empty tag, which yields names such as "_list.json".
			/// </summary>
			public string OS_Str(RuntimePlatform OS)
			{
				switch( OS )
				{
				case RuntimePlatform.WindowsEditor: return "Windows";
				case RuntimePlatform.Android: return "Android";
				case RuntimePlatform.IPhonePlayer: return "iOS";
				default: return string.Empty;
				}
			}
		}

		public enum OSList
		{
			Windows,
			Android,
			iOS
		}
		#endregion

		#region 變數

		public DownloadRetryWindows RetryWindows;
		public CheckWifi CheckerWifi;
		public CameraDetection CameraCheck;
		public string version;

		/// <summary>
		/// A measured check-file download time outside MinTimeOut..MaxTimeOut resets
		/// DownloadTimeOut to MinTimeOut.
		/// </summary>
		[Header("Time Out Setting")]
		[SerializeField]
		public float MinTimeOut;
		public float MaxTimeOut;
		/// <summary>
		/// Timeout passed to every WWWDownload; StartDownloadIE may replace it after the web check
		/// file arrives.
		/// </summary>
		public float DownloadTimeOut;


		[Header("Download Setting")]
		[SerializeField]
		public bool AutoDownload;
		/// <summary>
		/// Set on a failure; each later stage of StartDownloadIE is guarded by !Retry and is
		/// skipped once it is set.
		/// </summary>
		public bool Retry;
		//.......檔案偵錯...........
		public bool oVer ;
		public bool Completion;
		public bool VerificationLost;

		/// <summary>
		/// Index of the file now downloading, read by ShowPrgress to turn per-file progress into
		/// overall progress.
		/// </summary>
		public int nowIndex;
		/// <summary>
		/// Counts automatic retries in ErrorMessage; past RetryLimit the web link switches, and
		/// past RetryLimit * 2 the retry window is shown.
		/// </summary>
		public int RetryCount;
		public int RetryLimit;

		//路徑檢查檔案存放資料夾
		public string CheckFileSetFolder = "Download";
		//檢查檔案名稱
		public string CheckFileName;
		//網路檢查檔路徑 指向 Web 端存放資料
		public string WebCheckFilePath = "http://download.example:431/download/Tarot_AR";
		/// <summary>
		/// Folder that holds the local check file; Start sets it, so without AutoDownload the
		/// caller must set it before StartDownload.
		/// </summary>
		public string LocalCheckFilePaht;


		[Header("Path Setting")]
		[SerializeField]
		public int nowWebLink;
		/// <summary>
		/// One base URL per language ID; AutoSetWebLink indexes it directly, so every ID used must
		/// have an entry.
		/// </summary>
		public string[] WebPaths;
		public DataTypeURL[] DataURLInfo;

		public string Hint;
		/// <summary>
		/// Overall progress from 0 to 1, set to 1 once the update or the version check completes.
		/// </summary>
		public float DataPrgress;
		public Text TextLog;

		//下載路徑檔
		private List<CenterList> DownloadFileList = new List<CenterList>();
		/// <summary>
		/// Parallel to WebJsonData: the manifest bytes at index i are written to the path at index
		/// i after all downloads succeed.
		/// </summary>
		List<string> localJsonPath = new List<string>();
		List<byte[]> WebJsonData = new List<byte[]>();





		//段點續存 清單
		List<string> DownloadPath;

		//下載程序
		IEnumerator TempDownloadIE;
		/// <summary>
		/// Handshake flag: StartDownloadIE clears it, starts CheckJsonIE and waits until
		/// CheckJsonIE sets it at its end.
		/// </summary>
		private bool waitCheck;
		private TweenParameter tween;
		

		#endregion


		void Start () 
		{
			if( AutoDownload ){
				LocalCheckFilePaht = DownloadCachePath;
				nowWebLink = GlobalSetting.LanguageID;
				AutoSetWebLink(nowWebLink);
				StartDownload();
			}
		}

		/// <summary>
		/// Points the check file and every data type at WebPaths[LangID] and rebuilds their derived
		/// paths.
		/// </summary>
		public void AutoSetWebLink(int LangID)
		{
			WebCheckFilePath = WebPaths[LangID];
			for( int i = 0 ; i < DataURLInfo.Length ; i++ )
			{
				DataURLInfo[i].DownloadWebURL = WebPaths[LangID];
				DataURLInfo[i].AutoSetPath();
			}
		}

		/// <summary>
		/// Stops any running update coroutine before starting a new one, so only one
		/// StartDownloadIE runs at a time.
		/// </summary>
		public void StartDownload()
		{
			if( TempDownloadIE != null)
			{
				StopCoroutine (TempDownloadIE);
				TempDownloadIE = null;
			}

			if( TempDownloadIE == null )
			{
				TempDownloadIE =  StartDownloadIE();
				StartCoroutine( TempDownloadIE );
			}
		}

		/// <summary>
		/// Empties the queue and the parallel manifest lists so that a restarted run does not
		/// append to entries left from a failed one.
		/// </summary>
		public void ClearList()
		{
			DownloadFileList.TrimExcess ();
			DownloadFileList.Clear ();

			localJsonPath.TrimExcess ();
			localJsonPath.Clear ();

			WebJsonData.TrimExcess ();
			WebJsonData.Clear ();
		}


		/// <summary>
		/// Builds per-file path lists from one type's web manifest and queues every file whose Temp
		/// copy, or failing that its live copy, is missing or has a different MD5.
		/// </summary>
		IEnumerator CheckJsonIE(DataTypeURL Type)
		{
			if(!Directory.Exists(Type.LocalPath))
			{
				Directory.CreateDirectory(Type.LocalPath);
			}

			if(!Directory.Exists(Type.LocalTempPath))
			{
				Directory.CreateDirectory(Type.LocalTempPath);
			}

			Hint = "Check File List...";

			// The web manifest is requested even if identical files are already on disk; only its
			// MD5 entries decide what gets downloaded.
			WWWDownload WebJson = new WWWDownload ();
			WebJson.URL = Type.WebJsonPath;
			Debug.Log ("Download WebJson :" + WebJson.URL); 
			WebJson.TimeOut = DownloadTimeOut;
			yield return WebJson.StartDownload ();

			List<string> NameList = new List<string>();
			List<string> MD5List = new List<string>();
			List<string> LocalPath = new List<string>();
			List<string> LocalTempPath = new List<string>();
			List<string> WebPath = new List<string>();


			if(WebJson.Result == WWWDownload.DownloadResult.Success)
			{

				// Stores the manifest now but writes it only after every file has downloaded, so
				// the on-disk manifest is never ahead of the files.
				localJsonPath.Add (Type.LocalPath + Type.JsonName + ".json");
				WebJsonData.Add (WebJson.WWW.bytes);


				var WebFile = JSON.Parse (WebJson.WWW.text).AsObject;
				Debug.Log ("WebFile OK");
				// Model entries sit in nested folders, e.g. Name "Card" on Android gives LocalPath
				// + "Card/Card_Android/card" + extension.
				if( Type.TypeName == "Model" )
				{
					JSONArray JsonArray = WebFile ["List"].AsArray;
					foreach( JSONNode JsonChilden in JsonArray.Children )
					{
						string LocalFolder = Type.LocalPath + AsFolder(JsonChilden ["Name"].Value) + AsFolder(JsonChilden ["Name"].Value + "_" + Type.OS_Str(Application.platform) );
						string LocalTempFolder = Type.LocalTempPath + AsFolder(JsonChilden ["Name"].Value) + AsFolder(JsonChilden ["Name"].Value + "_" + Type.OS_Str(Application.platform) );
						string WebFolder = Type.WebPath + AsFolder(JsonChilden ["Name"].Value) + AsFolder(JsonChilden ["Name"].Value + "_" + Type.OS_Str(Application.platform) );
						string LocalFile = LocalFolder + JsonChilden ["Name"].Value.ToLower() + Type.FileNameExtension;
						string LocalTempFile = LocalTempFolder + JsonChilden ["Name"].Value.ToLower() + Type.FileNameExtension;

						// Entries whose name would resolve outside the type's folders, for example
						// a name containing "../", are skipped and not recorded.
						if( !IsInsideFolder(Type.LocalPath, LocalFolder) || !IsInsideFolder(Type.LocalTempPath, LocalTempFolder)
							|| !IsInsideFolder(Type.LocalPath, LocalFile) || !IsInsideFolder(Type.LocalTempPath, LocalTempFile) )
						{
							Debug.Log ("Skip invalid entry : " + JsonChilden ["Name"].Value);
							continue;
						}

						NameList.Add (JsonChilden ["Name"].Value);
						MD5List.Add (JsonChilden ["MD5"].Value);

						if(!Directory.Exists(LocalFolder))
						{
							Directory.CreateDirectory(LocalFolder);
						}
						if(!Directory.Exists(LocalTempFolder))
						{
							Directory.CreateDirectory(LocalTempFolder);
						}


						LocalPath.Add (LocalFile);
						LocalTempPath.Add (LocalTempFile);
						WebPath.Add(WebFolder + JsonChilden ["Name"].Value.ToLower() + Type.FileNameExtension);
					}
				}
				else if( Type.TypeName == "Audio" )
				{
					// Audio manifests hold an object of groups, each a list of entries; all groups
					// are flattened into the same lists.
					JSONClass JsonArray = WebFile ["List"].AsObject;
					foreach( JSONNode JsonList in JsonArray.Children )
					{
						foreach( JSONNode JsonChilden in JsonList.Children )
						{
							string LocalFile = Type.LocalPath + JsonChilden ["Name"].Value + Type.FileNameExtension;
							string LocalTempFile = Type.LocalTempPath + JsonChilden ["Name"].Value + Type.FileNameExtension;
							if( !IsInsideFolder(Type.LocalPath, LocalFile) || !IsInsideFolder(Type.LocalTempPath, LocalTempFile) )
							{
								Debug.Log ("Skip invalid entry : " + JsonChilden ["Name"].Value);
								continue;
							}
							NameList.Add (JsonChilden ["Name"].Value);
							MD5List.Add (JsonChilden ["MD5"].Value);
							LocalPath.Add (LocalFile);
							LocalTempPath.Add (LocalTempFile);
							WebPath.Add(Type.WebPath + JsonChilden ["Name"].Value + Type.FileNameExtension);
						}
					}
				}
				else if( Type.TypeName == "Language" )
				{
					JSONArray JsonArray = WebFile ["List"].AsArray;
					foreach( JSONNode JsonChilden in JsonArray.Children )
					{
						string LocalFile = Type.LocalPath + JsonChilden ["Name"].Value + Type.FileNameExtension;
						string LocalTempFile = Type.LocalTempPath + JsonChilden ["Name"].Value + Type.FileNameExtension;
						if( !IsInsideFolder(Type.LocalPath, LocalFile) || !IsInsideFolder(Type.LocalTempPath, LocalTempFile) )
						{
							Debug.Log ("Skip invalid entry : " + JsonChilden ["Name"].Value);
							continue;
						}
						NameList.Add (JsonChilden ["Name"].Value);
						MD5List.Add (JsonChilden ["MD5"].Value);
						LocalPath.Add (LocalFile);
						LocalTempPath.Add (LocalTempFile);
						WebPath.Add(Type.WebPath + JsonChilden ["Name"].Value + Type.FileNameExtension);
					}
				}

			}
			else
			{
				// On failure all the lists stay empty, so the checks below queue nothing and
				// waitCheck is still set.
				Retry = true;
				ErrorMessage (VerificationLost);
				yield return RetryWindows.RetryWating ();
			}


			List<int> CheckIndex = new List<int>();
			for(int i = 0; i<WebPath.Count;i++)
			{
				// A Temp file is checked in preference to the live file, so a Temp file that
				// already matches is not fetched again after an interrupted run.
				if( File.Exists(LocalTempPath[i]))
				{
					Debug.Log ("Temap Check MD5");
					// CheckMD5 returns Base64, so manifest MD5 values must be in the same Base64
					// form or every file is queued.
					if(MD5List[i] != CheckMD5(LocalTempPath[i]))
					{
						// IndexOf returns the first match, so two entries with the same URL both
						// queue the first entry's paths.
						CheckIndex.Add( WebPath.IndexOf(WebPath[i]) );
						Debug.Log(LocalTempPath[i]);
					}
				}
				else if(File.Exists(LocalPath[i]))
				{
					Debug.Log ("Check MD5");
					if(MD5List[i] != CheckMD5(LocalPath[i]))
					{
						CheckIndex.Add( WebPath.IndexOf(WebPath[i]) );
						Debug.Log(LocalPath[i]);
					}
				}
				else
				{
					CheckIndex.Add( WebPath.IndexOf(WebPath[i]) );
					Debug.Log(LocalPath[i]);
				}


				string countHint = "共 " + CheckIndex.Count.ToString() + " 個檔案需更新";
				Debug.Log (countHint);
			}

			for(int i = 0;i<CheckIndex.Count;i++)
			{
				CenterList CL = new CenterList ();
				CL.WebList = WebPath [CheckIndex [i]];
				CL.localList = LocalPath [CheckIndex [i]];
				CL.localTempList = LocalTempPath[CheckIndex[i]];
				Debug.Log ("PathList：" + WebPath[CheckIndex[i]]);

				DownloadFileList.Add(CL);
			}

			waitCheck = true;
		}

		public bool WaitTiming()
		{
			return waitCheck;
		}

		/// <summary>
		/// Update sequence: camera check, local version, network check, web version, then the
		/// per-type manifests, downloads and the final install.
		/// </summary>
		IEnumerator StartDownloadIE()
		{
			// Waits until CameraCheck reports that its check has finished; the camera window is
			// shown if the camera status is false.
			yield return new WaitUntil(CameraCheck.CamCheckWating);
			if(!CameraDetection.CamerStatus )
			{
				CameraCheck.WindowsAction();
			}
			yield return CameraDetection.CamerStatus;


			string LocalVersion = string.Empty;
			string WebVersion = string.Empty;

			//local關連檔下載
			WWWDownload CheckJson = new WWWDownload()
			{
				URL = "file://" + Path.Combine(LocalCheckFilePaht, CheckFileName)

			};



			yield return CheckJson.StartDownload();

			//下載成功則進入版號檢查
			if(CheckJson.Result == WWWDownload.DownloadResult.Success)
			{
				Debug.Log ("Local CheckFile OK");
				var CheckFile = JSON.Parse (CheckJson.WWW.text).AsObject;
				LocalVersion = CheckFile ["Version"].Value;

				Debug.Log (LocalVersion);
			}
			else
			{
				VerificationLost = true;
			}


			// On a non-Wi-Fi network the run waits for the user's answer in CheckerWifi unless
			// CheckWifi.ContinueDownload is already set.
			CheckerWifi.NetworkChecker();
			if(CheckerWifi.NetStatus == CheckWifi.NetworkStatus.InternetError)
			{
				Retry = true;
				ErrorMessage (VerificationLost);
				yield return RetryWindows.RetryWating ();
			}
			else if( CheckerWifi.NetStatus == CheckWifi.NetworkStatus.NotWifi && !CheckWifi.ContinueDownload )
			{
				CheckerWifi.WindowsAction();
				yield return CheckerWifi.RetryWating ();
			}


			WWWDownload WebCheckJson = new WWWDownload()
			{
				URL = AsFolder(WebCheckFilePath) + CheckFileName
			};
			WebCheckJson.TimeOut = DownloadTimeOut;

			Debug.Log ("Web Check Json URL :" + WebCheckJson.URL); 
			// The ping result is only read later for the IP shown in TextLog.
			Ping WebPing	=	new Ping(GetIP(WebCheckJson.URL));

			yield return WebCheckJson.StartDownload();

			//下載成功則進入版號檢查
			if(WebCheckJson.Result == WWWDownload.DownloadResult.Success)
			{
				// Example: MinTimeOut 5, MaxTimeOut 30: Time * 60 of 12 gives DownloadTimeOut 12,
				// while 40 gives 5, not 30.
				float timeOut = WebCheckJson.Time * 60;
				if(timeOut < MinTimeOut || timeOut > MaxTimeOut )
				{
					 DownloadTimeOut = MinTimeOut;
				}
				else
				{
					DownloadTimeOut = timeOut;
				}

				TextLog.text = WebPing.ip + " : "  + timeOut.ToString() + " ms" ;
				Debug.Log (timeOut.ToString());


				Debug.Log ("Web CheckFile OK");
				var CheckFile = JSON.Parse (WebCheckJson.WWW.text).AsObject;
				WebVersion = CheckFile ["Version"].Value;

				Debug.Log ("WebVersion" + WebVersion);
			}
			else
			{
				Retry = true;
				TextLog.text +=  "\nWeb CheckFile Error";

				ErrorMessage (VerificationLost);
				yield return RetryWindows.RetryWating ();
			}


			// Any difference triggers the update, not only a newer web version; a missing local
			// file counts as a difference unless the web version is also empty.
			if(WebVersion != LocalVersion)
			{
				if(!Retry)
				{
					for(int i = 0; i< DataURLInfo.Length; i++)
					{
						// Types are checked one after another because every CheckJsonIE run
						// appends to the same shared lists.
						waitCheck = false;
						StartCoroutine( CheckJsonIE( DataURLInfo[i] ) );
						yield return new WaitUntil( WaitTiming );
					}

				}
				if(!Retry)
				{
					for( int i = 0; i < DownloadFileList.Count; i++)
					{
						WWWDownload WebDownload = new WWWDownload ()
						{
							URL = DownloadFileList [i].WebList
						};
						WebDownload.TimeOut = DownloadTimeOut;
						nowIndex = i;
						WebDownload.OnPrgress = ShowPrgress;
						yield return WebDownload.StartDownload();

						if(WebDownload.Result == WWWDownload.DownloadResult.Success)
						{
							// Downloads go to the Temp path only; live files are replaced later,
							// after every download has succeeded.
							File.WriteAllBytes(DownloadFileList[i].localTempList , WebDownload.WWW.bytes);
							WebDownload = null;

							Hint = "Please wait while \n downloading updates (" + nowIndex + "/" + DownloadFileList.Count + ")";
							Debug.Log("下載完成： " + DownloadFileList[i].WebList + " \n to \n 本地位置：" + DownloadFileList[i].localList);

						}
						else
						{
							Retry = true;
							TextLog.text += "\n" + DownloadFileList [i].WebList + " Error";
							ErrorMessage (VerificationLost);
							yield return RetryWindows.RetryWating ();
						}

					}
				}



				// Install order: manifests, then files copied from Temp, then the check file, and
				// Temp deleted last, so a run that stops early still has differing versions and is
				// checked again.
				if(!Retry)
				{
					for(int i = 0; i < localJsonPath.Count ;i++)
					{
						File.WriteAllBytes( localJsonPath[i], WebJsonData[i] );
					}

					for(int i = 0; i < DataURLInfo.Length ;i++)
					{
						Debug.Log(DataURLInfo[i].LocalTempPath);
						foreach(string fname in Directory.GetFileSystemEntries(DataURLInfo[i].LocalTempPath))
						{
							// Takes the name after the last '/', which assumes entries come back
							// with forward slashes.
							string FileName = fname.Substring(fname.LastIndexOf("/") + 1);
							string tempPath = AsFolder(DataURLInfo[i].LocalTempPath) + FileName ;
							string localPath = AsFolder(DataURLInfo[i].LocalPath) + FileName;

							// The entry at index 0 is copied using the nested Model layout, with
							// upper-cased folder names and a lower-cased file name; the others are
							// copied flat, so the order of DataURLInfo matters.
							if(i == 0)
							{
								FileName = FileName.ToLower();
								tempPath = AsFolder(DataURLInfo[i].LocalTempPath) + AsFolder(FileName.ToUpper()) + AsFolder(FileName.ToUpper() + "_" + DataURLInfo[i].OS_Str(Application.platform)) + FileName;
								localPath = AsFolder(DataURLInfo[i].LocalPath) + AsFolder(FileName.ToUpper()) + AsFolder(FileName.ToUpper() + "_" + DataURLInfo[i].OS_Str(Application.platform)) + FileName;
							}

							Debug.Log(tempPath + "\n" + localPath);
							// Each entry of a Temp folder is taken as a file name, and only the
							// ones found at the rebuilt Temp path are copied over the live files.
							if(File.Exists(tempPath))
							File.Copy(tempPath,localPath,true);
						}
					}

					// LocalCheckFilePaht already ends in '/', so plain concatenation yields a
					// valid path.
					File.WriteAllBytes(LocalCheckFilePaht + CheckFileName,WebCheckJson.WWW.bytes);


					for(int i = 0; i < DataURLInfo.Length ;i++)
					{
						if( Directory.Exists(DataURLInfo[i].LocalTempPath) )
						{
							Directory.Delete(DataURLInfo[i].LocalTempPath, true);
						}
					}

					Hint = "Update Complete";
					DataPrgress = 1f;

					ClearList();
					Completion = true;
				}
			}
			else
			{
				DataPrgress = 1;
				Hint = "Check Complete";
				Completion = true;
			}
		}
	

		/// <summary>
		/// Handles a failed step: at most RetryLimit * 2 + 1 calls schedule an automatic restart,
		/// after which the user gets a retry window.
		/// </summary>
		void ErrorMessage(bool isLost)
		{
			// Example with RetryLimit 3: calls that raise RetryCount to 1–3 reuse the language
			// link, 4–7 swap link 0 and 1, and the 8th call shows the window.
			if(RetryCount <= RetryLimit * 2)
			{
				RetryCount++;
				Hint = "Request Time Out...";
				if(RetryCount <= RetryLimit){
					nowWebLink = GlobalSetting.LanguageID;
					
				}else if(RetryCount > RetryLimit){
					// The swap covers only language IDs 0 and 1; for any other ID nowWebLink keeps
					// its current value.
					if(GlobalSetting.LanguageID == 0)
					{
						nowWebLink = 1;
					}
					if(GlobalSetting.LanguageID == 1)
					{
						nowWebLink = 0;
					}
				}

				AutoSetWebLink(nowWebLink);

				ClearList();
				StopDownload();

				// The tween's update callback is empty; it is used only for its completion
				// callback, which restarts the download after the tween runs.
				tween = TweenParameter.NewTween(this,string.Empty,1.2f,
					(o,t,s) => {
					},
					TweenFunctionType.easeInBack,0f,LoopType.None,0,0.0f,
					1f,null,null,
					(o) =>{
						RetryDownload();
					},
					1,false,false,0.2f
				).RunTween();
			}
			else
			{
				// isLost means the local check file could not be read, so the window is opened in
				// Local_Verification_Lost mode instead of the plain Retry mode.
				if(isLost)
				{
					Debug.Log("強制重新下載(視窗彈跳)");
					RetryAction(DownloadRetryWindows.Situation.Local_Verification_Lost);
				}
				else
				{
					Debug.Log("是否重試 or 使用舊版(視窗彈跳)");
					RetryAction(DownloadRetryWindows.Situation.Retry);
				}
			}

		}

		/// <summary>
		/// Clears queued work before showing the window, so any choice made there starts from empty
		/// lists.
		/// </summary>
		void RetryAction(DownloadRetryWindows.Situation situation)
		{
			ClearList();
			RetryWindows.nowSituation = situation;

			RetryWindows.WindowsAction();
		}


		#region 狀態控制
		/// <summary>
		/// 停止或暫停資料下載
		/// </summary>
		public void StopDownload()
		{
			// Clears Retry as well as stopping the coroutine, so the next StartDownload runs every
			// stage again.
			Retry = false;

			if( TempDownloadIE != null) 
			{
				StopCoroutine (TempDownloadIE);
				TempDownloadIE = null;
			}
		}

		/// <summary>
		/// 繼續未完成的下載
		/// </summary>
		public void RetryDownload()
		{
			Retry = false;
			StartDownload();
		}
		#endregion


		/// <summary>
		/// 檔案下載資訊顯示
		/// </summary>
		/// <param name="fileProgress">Progress of the current file.</param>
		public void ShowPrgress(float fileProgress)
		{
			// Example: nowIndex 2 of 5 files with fileProgress 0.5 gives (0.5 + 2) / 5 = 0.5,
			// shown as "Download File (3/5) 50 %".
			float progress =  ( fileProgress + nowIndex ) /DownloadFileList.Count;
			Hint =  "Download File (" + (nowIndex + 1) + "/" + DownloadFileList.Count + ") " + progress * 100 + " %";
			DataPrgress = progress;
		}

		public string CheckMD5(string Path)
		{
			using (FileStream fs = File.OpenRead(Path))
			using (MD5 md5 = MD5.Create())
			{
				// The hash is Base64-encoded, not hex, and is compared as a plain string with the
				// manifest's MD5 value.
				return Convert.ToBase64String(md5.ComputeHash(fs));
			}
		}


		static string AsWindowsPath(string path)
		{

			if (Application.platform == RuntimePlatform.WindowsEditor) {
				path = "file://" + path;
			}

			return path; 
		}

		/// <summary>
		/// Resolves both paths to full form and requires the path to start with the base folder
		/// plus a trailing separator, compared case-sensitively.
		/// </summary>
		static bool IsInsideFolder (string baseFolder, string path)
		{
			string root = Path.GetFullPath(AsFolder(baseFolder));
			string full = Path.GetFullPath(path);
			return full.StartsWith(root, StringComparison.Ordinal);
		}

		/// <summary>
		/// Adds a trailing '/' when missing; an empty or null string throws, because the last
		/// character is read directly.
		/// </summary>
		static string AsFolder (string path)
		{

			if(path [path.Length - 1] == '/')
			{
				return path;
			}
			else
			{
				return path + "/";
			}
		}



		/// <summary>
		/// Root folder of the local check file; with the default names it matches the data-type
		/// cache root, so both share one "Download" folder.
		/// </summary>
		string DownloadCachePath 
		{ 
			get{
				switch (Application.platform) {
				case RuntimePlatform.MacOSXPlayer:
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxPlayer:
					return System.IO.Directory.GetParent (Application.dataPath).FullName.Replace ('\\', '/') + "/" + CheckFileSetFolder + "/";

				case RuntimePlatform.WebGLPlayer:
					return Application.dataPath + "/" + CheckFileSetFolder + "/";

				case RuntimePlatform.Android:

					return System.IO.Path.Combine (Application.persistentDataPath, CheckFileSetFolder) + "/";

				case RuntimePlatform.IPhonePlayer:

					return System.IO.Path.Combine (Application.persistentDataPath, CheckFileSetFolder) + "/";

				default:
					return Application.dataPath + "/" + CheckFileSetFolder + "/";
				}
			} 
		}


		/// <summary>
		/// Returns the first IPv4 address for the host, or an empty string if it has none; a failed
		/// lookup throws, because nothing here catches it.
		/// </summary>
		public string gethostbyname(String URL)
		{
			IPHostEntry host;
			string localIP = string.Empty;
			host = Dns.GetHostEntry(URL);
			foreach (IPAddress ip in host.AddressList)
			{
				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					localIP = ip.ToString();
					break;
				}
			}
			return localIP;
		}

		public static string GetIP(string url)
		{
			url = url.Replace("http://", string.Empty);
			url = url.Replace("https://", string.Empty);
			// A URL with no '/' after the scheme makes IndexOf return -1, so this Substring throws
			// before the try block is reached.
			url = url.Substring(0, url.IndexOf("/"));
			if (url.IndexOf(":") != -1)
			{
				url = url.Substring(0, url.IndexOf(":"));
			}
			Debug.Log(url);

			try
			{
				IPHostEntry host = Dns.GetHostEntry(url);

				if (host.AddressList.Length > 0)
				{
					return host.AddressList[0].ToString();
				}
			}
			catch
			{
				Debug.Log("Could not get IP for URL " + url);
			}

			// Reached when the lookup fails or returns no addresses.
			return null;
		}
	}
}
