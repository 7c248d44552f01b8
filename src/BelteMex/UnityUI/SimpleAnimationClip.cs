/*
 * Plays a sequence of SimpleAnimationData keyframes counted in frames. Check must run first, to
 * set minLength and bind events, and InitData then builds the register slots and the extrapolated
 * neighbours used before the first and after the last entry. Each Update call adds one frame. When
 * the current entry's AnimateTime*FrameScale frames are used up, its Jump rule picks the next
 * index, and it may read or write a SimpleAnimationVariableTable. The current entry then applies
 * its values, interpolating toward the next entry if it uses curves. When the clip is not playing
 * and the application is not running, Update previews or captures the current entry.
 */
using UnityEngine;
using BelteMex.ProgramTool;
using BelteMex.Tween;
using System;
using SLua;


namespace BelteMex.UnityUI
{
	[CustomLuaClass(Inclusive = true)]
	[Serializable]
	[MakeObjectFieldProcess(0, true)]
	public class SimpleAnimationClip
	{
		public SimpleAnimationClip ()
		{
			
		}

		#region Member        
		/// <summary>
		/// True makes the editor preview write the entry's values to its target; false reads the
		/// target back into the entry.
		/// </summary>
		bool InOutMode = true;

		[ObjectField("Name")]
		public string Name = string.Empty;

		[ObjectField("Data", new string[] { "folder1" })]
		public SimpleAnimationData[] Data;

		bool folder1;

		[ObjectField("SetBeginIndexWhileEnd")]
		[DoToLua]
		public bool SetBeginIndexWhileEnd = true;

		[ObjectField("FrameScale")]
		[DoToLua]
		public int FrameScale = 1;
		[HideInInspector]
		public int EditorIndex;

		[DoToLua]
		[HideInInspector]
		public bool IsPlaying;

		[HideInInspector]
		[DoToLua]
		public bool IsPaused;

		/// <summary>
		/// Copy of Data.Length taken by Check; it stays 0 until Check runs, so SetIndex, SetCurve
		/// and AnimationIndex ignore every index until then.
		/// </summary>
		int minLength;

		int index;

		/// <summary>
		/// Frames elapsed inside the current entry.
		/// </summary>
		int counter;

		/// <summary>
		/// 32 slots that GetVariableReg fills and SetVariableReg reads, indexed by
		/// JumpTargetOffset; allocated by InitData.
		/// </summary>
		float[] register;

		/// <summary>
		/// Virtual neighbours before the first and after the last entry, so the spline has four
		/// points at both ends.
		/// </summary>
		SimpleAnimationData beginData;
		SimpleAnimationData endData;

		[DoToLua]
		public int AnimationIndex
		{
			get
			{
				return index;
			}

			set
			{
				// Values out of range are ignored without notice.
				if (value>=0&&value<minLength)
				{
					index = value;
				}
			}
		}

		[DoToLua]
		public void SetInMode()
		{
			InOutMode = true;
		}

		[DoToLua]
		public void SetOutMode()
		{
			InOutMode = false;
		}
		#endregion

		#region Functional
		[DoToLua]
		public void Init ()
		{
			// Resets position and mode but leaves IsPlaying and IsPaused as they are.
			index = 0;
			InOutMode = true;
			counter = 0;
		}

		[DoToLua]
		public void SetIndex (int i)
		{
			if (i < minLength && i >= 0) {
				SimpleAnimationData data = Data [i];
				if (data != null) {
					// Counter 0 makes Set write the entry's values, with no event.
					data.Set (false, 0);
				
				}
			}
		}

		[DoToLua]
		public void SetCurve(int i,float t)
		{
			if (i < minLength && i >= 0)
			{
				SimpleAnimationData data = Data [i];
				if (data != null)
				{
					SimpleAnimationData dataNext = null;
					SimpleAnimationData dataPrev = null;
					SimpleAnimationData dataNextNext = null;
					// Neighbours are gathered only when a next entry exists; for the last entry
					// the code falls back to a plain Set.
					if(i+1<Data.Length)
					{
						dataNext = Data[i+1];
						if(i>0)
						{
							dataPrev = Data[i-1];
						}
						else
						{
							dataPrev = this.beginData;
						}

						if(i+2<Data.Length)
						{
							dataNextNext = Data[i+2];
						}
						else
						{
							dataNextNext = this.endData;
						}
					}

					// t is a 0..1 fraction of the entry. With AnimateTime 10 and FrameScale 2, t
					// 0.5 gives frame 10, and t 1 gives 20, which is clamped to the last frame,
					// 19.
					int tcount = (int)(t*data.AnimateTime*this.FrameScale);


					if(tcount >= data.AnimateTime*this.FrameScale)
					{
						tcount =data.AnimateTime*this.FrameScale-1;
					}

					if(tcount<0)
					{
						tcount = 0;
					}

					if(dataNext!=null)
					{
						data.SetCurve(false,tcount,dataPrev,dataNext,dataNextNext,this.FrameScale);
					}
					else
					{
						data.Set(false,tcount);
					}
				}
			}
		}
		[DoToLua]
		public void InitData()
		{
			this.register = new float[32];
			this.beginData = new SimpleAnimationData();
			this.endData = new SimpleAnimationData();
			// With one entry, both neighbours copy it. With more, each end is mirrored outward: if
			// Data[0].Position is (0,0) and Data[1] is (10,0), beginData becomes (-10,0). Only
			// Size, Position and Color are filled.
			if(minLength==1)
			{
				SimpleAnimationData d = this.Data[0];
				if(d!=null)
				{
					this.beginData.CopySmoothValue(d);
					this.endData.CopySmoothValue(d);
				}
			}
			else if(minLength>1)
			{
				SimpleAnimationData d1;
				SimpleAnimationData d2;
				//小偷式刷值
				d1 = this.Data[0];
				d2 = this.Data[1];
				this.beginData.Set_A_Plus_A_Minus_B(d1,d2);

				d1 = this.Data[minLength-1];
				d2 = this.Data[minLength-2];
				this.endData.Set_A_Plus_A_Minus_B(d1,d2);


			}
		}

		[DoToLua]
		public void Check()
		{
			if (Data == null) {
				minLength = 0;
			} else {
				minLength = Data.Length;
			}
			// Null entries are skipped when their events are bound.
			for (int i = 0; i < minLength; i++)
			{
				if (Data [i] != null) {
					Data[i].StartData();
				}
			}
		}

		[DoToLua]
		public void Update (SimpleAnimationVariableTable table)
		{
			if (IsPaused)
				return;

			if (IsPlaying) {
				// While playing, the entry at index is taken to be non-null.
				SimpleAnimationData dataInProgress = Data [index];
				counter++;
				// A loop rather than an if, so zero-length entries are passed through within the
				// same frame; counter restarts at 0 for each entry.
				while(counter>=dataInProgress.AnimateTime*this.FrameScale)
				{
					counter = 0;
					int lastIndex = index;
					// Jump offsets are relative to the current index; index 4 with offset -2 goes
					// to 2.
					switch(dataInProgress.Jump)
					{
					case JumpCondition.None:
					{
						index++;
						break;
					}
					case JumpCondition.JumpDirectly:
					{
						index+=dataInProgress.JumpTargetOffset;
						break;
					}
					case JumpCondition.JumpIfBigger:
					{
						// A name missing from the table reads as 0.
						float val = table.GetValue(dataInProgress.JumpVariable);
						if(val>dataInProgress.JumpJudgeValue)
						{
							index+=Data[index].JumpTargetOffset;
						}
						else
						{
							index++;
						}
						break;
					}
					case JumpCondition.JumpIfBiggerEqual:
					{
						float val = table.GetValue(dataInProgress.JumpVariable);
						if(val>=dataInProgress.JumpJudgeValue)
						{
							index+=Data[index].JumpTargetOffset;
						}
						else
						{
							index++;
						}
						break;
					}

					case JumpCondition.JumpIfEqual:
					{
						float val = table.GetValue(dataInProgress.JumpVariable);
						if(val == dataInProgress.JumpJudgeValue)
						{
							index+=Data[index].JumpTargetOffset;
						}
						else
						{
							index++;
						}
						break;
					}
					case JumpCondition.JumpIfSmaller:
					{
						float val = table.GetValue(dataInProgress.JumpVariable);
						if(val < dataInProgress.JumpJudgeValue)
						{
							index+=Data[index].JumpTargetOffset;
						}
						else
						{
							index++;
						}
						break;
					}

					case JumpCondition.JumpIfSmallerEqual:
					{
						float val = table.GetValue(dataInProgress.JumpVariable);
						if(val <= dataInProgress.JumpJudgeValue)
						{
							index+=Data[index].JumpTargetOffset;
						}
						else
						{
							index++;
						}
						break;
					}

					case JumpCondition.JumpIfNotEqual:
					{
						float val = table.GetValue(dataInProgress.JumpVariable);
						if(val != dataInProgress.JumpJudgeValue)
						{
							index+=Data[index].JumpTargetOffset;
						}
						else
						{
							index++;
						}
						break;
					}

					case JumpCondition.Stop:
					{
						// Moving past the end sends control into the end-of-clip branch below.
						index = minLength;
						break;
					}

					case JumpCondition.SetVariableValue:
					{
						table.SetValue(dataInProgress.JumpVariable,dataInProgress.JumpJudgeValue);
						index++;
						break;
					}

					case JumpCondition.SetVariableReg:
					{
						// Slots outside 0..31 are skipped, but the index still advances.
						if(dataInProgress.JumpTargetOffset>=0&&dataInProgress.JumpTargetOffset<32)
						{
							table.SetValue(dataInProgress.JumpVariable,register[dataInProgress.JumpTargetOffset]);
						}
						index++;
						break;
					}

					case JumpCondition.GetVariableReg:
					{
						if(dataInProgress.JumpTargetOffset>=0&&dataInProgress.JumpTargetOffset<32)
						{
							register[dataInProgress.JumpTargetOffset] = table.GetValue(dataInProgress.JumpVariable);
						}
						index++;
						break;
					}
					}

					// A zero-length entry that lands back on itself would loop forever in this
					// while, so it throws instead.
					if(lastIndex == index&&dataInProgress.AnimateTime<=0)
					{
						throw new System.Exception("Infinite loop");
					}

					// Leaving the range at either end finishes playback.
					if (index >= minLength|| index<0) {//結束
						
						index = 0;
						IsPlaying = false;
						if (SetBeginIndexWhileEnd)
							this.SetIndex(0);
						break;
					} else {

						dataInProgress = Data [index];

						// A zero-length entry gets no frame of its own, so its values and event
						// are applied here at once.
						if(dataInProgress.AnimateTime <= 0)
						{
							dataInProgress.Set(true,0);
						}
					}
				}
			}
			if (index < minLength && index >= 0) {
				if (Data [index] != null) {
					if (IsPlaying) {
						SimpleAnimationData d = Data [index];

						// A negative EventFrame fires the event on every frame; otherwise it fires
						// only when counter equals it.
						bool invoke= d.EventFrame<0||d.EventFrame == counter;
						if(d.UseCurve == FieldMask.Nothing)
						{
							d.Set(invoke,counter);

						}
						else
						{
							SimpleAnimationData dataNext = null;
							SimpleAnimationData dataPrev = null;
							SimpleAnimationData dataNextNext = null;
							if(index+1<Data.Length)
							{
								dataNext = Data[index+1];
								if(index>0)
								{
									dataPrev = Data[index-1];
								}
								else
								{
									dataPrev = this.beginData;
								}

								if(index+2<Data.Length)
								{
									dataNextNext = Data[index+2];
								}
								else
								{
									dataNextNext = this.endData;
								}
							}
							
							
							if(dataNext!=null)
							{
								
								d.SetCurve(invoke,this.counter,dataPrev,dataNext,dataNextNext,this.FrameScale);
							}
							else
							{
								d.Set(invoke,this.counter);
							}
						}

					}
					else if(!Application.isPlaying) {
						// This branch runs only when the clip is not playing and the application
						// is not running.
						if (InOutMode) {
							Data [index].Set (false,0);
						} else {
							Data [index].Get ();
						}
					}
				}
			}
		}


		#endregion
	}
}
