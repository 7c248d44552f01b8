/*
 * Plays named animation clips from Data, advanced in FixedUpdate with the shared Variables table.
 * In play mode, Awake prepares each clip and indexes it by Name. Push, Stop and Pause then act on
 * clips by name, and FixedUpdate updates the running list, keeping only clips still playing.
 * Outside play mode, FixedUpdate checks the clips and previews or copies entries of the clip at
 * EditorClipIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BelteMex.ProgramTool;
using SLua;

namespace BelteMex.UnityUI {
	[CustomLuaClass(Inclusive = true)]
	[ExecuteInEditMode]
	public class SimpleAnimation : MonoBehaviour {
		[DoToLua]
		[ObjectField("Data", new string[] { "folder1" })]
		public SimpleAnimationClip[] Data;
		private bool folder1;

		[ObjectField("EditorClipIndex")]
		public int EditorClipIndex;

		[ObjectField("EditorIndex")]
		public int EditorIndex;

		[ObjectField("DoCopy")]
		public bool DoCopy;

		[ObjectField("CopyFromIndex")]
		public int CopyFromIndex;

		[ObjectField("CopyToIndex")]
		public int CopyToIndex;

		[ObjectField("Locked")]
		public bool Locked;

		/// <summary>
		/// 変数テーブル
		/// </summary>
		[ObjectField("Variables")]
		public SimpleAnimationVariableTable Variables;

		/// <summary>
		/// Starts at -1, so the first edit-mode pass counts as a change and takes the SetInMode
		/// branch, for any EditorIndex except -1.
		/// </summary>
		int lastIndex = -1;

		/// <summary>
		/// Each play-mode FixedUpdate moves the clips still playing from running into runningSwap,
		/// then swaps the two lists, so no list is allocated per step.
		/// </summary>
		List<SimpleAnimationClip> running;
		List<SimpleAnimationClip> runningSwap;
		Dictionary<string, SimpleAnimationClip> clipsByName;


		/// <summary>
		/// 実行中のクリップをタグで指定(まとめて)
		/// </summary>
		/// <param name="_param"></param>
		[DoToLua]
		public void Push(string _param) {
			// The argument is "name restart", split on spaces or commas. A second token that is
			// not "true" or "false" makes bool.Parse throw.
			string[] _args = _param.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			string name = _args.Length > 0 ? _args[0] : string.Empty;
			bool restart = _args.Length > 1 ? (bool.Parse(_args[1])) : false;
			SimpleAnimationClip clip;
			// clipsByName is only built by Awake in play mode, so Push needs Awake to have run. An
			// unknown name does nothing.
			if(clipsByName.TryGetValue(name, out clip)) {
				// With restart, a playing clip is reinitialised in place and is not added to
				// running again.
				if(restart && clip.IsPlaying) {
					clip.Init();
					clip.IsPlaying = true;
					return;
				}
				if(!clip.IsPlaying) {
					clip.Init();
					clip.IsPlaying = true;
					// A clip stopped since the last FixedUpdate is still in the running list.
					if(!running.Contains(clip)) {
						running.Add(clip);
					}
				}
			}
		}

		/// <summary>
		/// クリップの停止
		/// </summary>
		/// <param name="name"></param>
		[DoToLua]
		public void Stop(string name) {
			SimpleAnimationClip clip;
			if(clipsByName.TryGetValue(name, out clip)) {
				if(clip.IsPlaying) {
					clip.Init();
					clip.IsPlaying = false;
					// With IsPlaying false, the next FixedUpdate keeps the clip in running only if
					// the clip's Update sets IsPlaying back to true.
					clip.SetIndex(0);
				}
			}
		}

		/// <summary>
		/// 実行中のクリップをポーズ
		/// </summary>
		/// <param name="name"></param>
		/// <param name="pause"></param>
		[DoToLua]
		public void Pause(string name, bool pause) {
			SimpleAnimationClip clip;
			if(clipsByName.TryGetValue(name, out clip)) {
				// Only the flag changes here: a paused clip stays in the running list.
				clip.IsPaused = pause;
			}
		}

		private void Awake() {
			if(Application.isPlaying) {
				for(int i = 0; i < Data.Length; ++i) {
					if(Data[i] != null) {
						Data[i].Check();
						Data[i].InitData();
						Data[i].SetInMode();
					}
				}

				running = new List<SimpleAnimationClip>();
				runningSwap = new List<SimpleAnimationClip>();
				clipsByName = new Dictionary<string, SimpleAnimationClip>();
				for(int i = 0; i < Data.Length; ++i) {
					if(Data[i] != null) {
						// If two clips share a Name, the later one in Data wins the lookup.
						clipsByName[Data[i].Name] = Data[i];
					}
				}
			}
		}

		private void Start() {
			if(Application.isPlaying) {
				if(Variables == null) {
					throw new System.Exception("[SimpleAnimation].Variables == null");
				}
			}
		}

		private void FixedUpdate() {
			if(!Application.isPlaying) {

				if(Data != null) {
					//--チェック
					for(int i = 0; i < Data.Length; ++i) {
						if(Data[i] != null) {
							Data[i].Check();
						}
					}

					if(EditorClipIndex >= 0 && EditorClipIndex < Data.Length && Data[EditorClipIndex] != null) {
						//--コピー
						if(DoCopy) {
							// If either index is outside the selected clip's Data, nothing is
							// copied. DoCopy is still reset, so each request runs at most once.
							if(CopyFromIndex >= 0 && CopyFromIndex < Data[EditorClipIndex].Data.Length
								&& CopyToIndex >= 0 && CopyToIndex < Data[EditorClipIndex].Data.Length) {
								Data[EditorClipIndex].Data[CopyToIndex].Copy(Data[EditorClipIndex].Data[CopyFromIndex]);
							}
							DoCopy = false;
						}
						//--作用
						else {
							// Example: lastIndex 2 and EditorIndex 3 give SetInMode. On the next
							// pass both are 3, which gives SetOutMode unless Locked is set.
							if(lastIndex != EditorIndex || Locked) {
								Data[EditorClipIndex].AnimationIndex = EditorIndex;
								Data[EditorClipIndex].SetInMode();
								// EditorIndex is read back, so the inspector shows the
								// AnimationIndex the clip holds after SetInMode.
								EditorIndex = Data[EditorClipIndex].AnimationIndex;
								Data[EditorClipIndex].Update(Variables);
							}
							else {
								Data[EditorClipIndex].AnimationIndex = EditorIndex;
								Data[EditorClipIndex].SetOutMode();
								EditorIndex = Data[EditorClipIndex].AnimationIndex;
								Data[EditorClipIndex].Update(Variables);
							}
						}
						lastIndex = EditorIndex;
					}

				}
			}
			else {
				for(int i = 0; i < running.Count; ++i) {
					running[i].Update(Variables);
					if(running[i].IsPlaying) {
						runningSwap.Add(running[i]);
					}
				}
				// Example: running is [A, B] and B stops during its Update. runningSwap becomes
				// [A], running is cleared, and the lists trade places, leaving running as [A].
				running.Clear();
				List<SimpleAnimationClip> temp = running;
				running = runningSwap;
				runningSwap = temp;
			}
		}
	}
}
