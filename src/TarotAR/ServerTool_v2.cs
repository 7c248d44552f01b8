/*
 * Loads, places and shows the 3D model for a recognized card. SetAllData picks a loader by index.
 * A model already in the scene is posed and shown at once; otherwise LoderModel waits for the
 * loader's assets, instantiates the model and keeps at most AssetLimt loaded entries by evicting
 * the oldest. Both paths derive nowTag, nowID and ModelName from the model's name before calling
 * SetUItext.FindText, which reads those fields, so they must be set first. Update hides every
 * fully loaded model whose asset name differs from ModelName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TarotAR
{
    public class ServerTool_v2 : MonoBehaviour
    {
        /// <summary>
        /// Most entries kept in AssetList; a load that pushes the count above this unloads the
        /// oldest entry.
        /// </summary>
        public int AssetLimt;
        public bool isAction;
        public SetText SetUItext;

        public AssetTool[] Loaders;
        public ARShowTargetEffect[] AR_ShowTarget;
        /// <summary>
        /// Loaders in load order, so index 0 is always the oldest and the first to be evicted.
        /// </summary>
        public List<AssetTool> AssetList = new List<AssetTool>();

        public int setID;
        public string nowTag;
        public int nowID;
        public string ModelName;
        public GameObject nowModel;

        /// <summary>
        /// Handle of the running load coroutine, kept so a new SetAllData call can stop it first.
        /// </summary>
        private IEnumerator SetData;

        private void Start()
        {

        }

        private void Update()
        {
            for (int i = 0; i < Loaders.Length; i++)
            {
                if (Loaders[i].Asset != null && Loaders[i].ModelAsset != null && Loaders[i].SceneModel != null && Loaders[i].VoiceAsset != null)
                {
                    // Only loaders with all four assets present are checked, so models still
                    // loading are left alone. The comparison uses the full asset name, so a model
                    // stays visible only when that name is exactly ModelName; hiding is done by
                    // zero scale, not by deactivating.
                    if (Loaders[i].ModelAsset.name != ModelName)
                    {
                        if (Loaders[i].SceneModel.transform.localScale != Vector3.zero)
                        {
                            Loaders[i].SceneModel.transform.localScale = Vector3.zero;
                        }
                    }
                }
            }
        }

        public void SetAllData(int ID)
        {
            setID = ID;

            // The previous model is hidden before the new one is picked, so after a switch only
            // one model shows.
            if (nowModel != null)
            {
                nowModel.transform.localScale = Vector3.zero;
            }

            if (Loaders[ID].SceneModel == null)
            {
                // Only one load runs at a time; a new card cancels a load that is still waiting.
                if (SetData != null)
                {
                    StopCoroutine(SetData);
                    SetData = null;
                }
                SetData = LoderModel(ID);
                StartCoroutine(SetData);
            }
            else
            {
                string tempStr = Loaders[ID].SceneModel.name;
                nowModel = Loaders[ID].SceneModel;
                // The name must hold a two-letter tag and a two-digit number in its first four
                // characters. A model named TP05 gives nowTag TP, nowID 5 and ModelName TP05; a
                // shorter name, or non-digits there, throws.
                nowTag = tempStr.Substring(0, 2);
                nowID = Convert.ToInt32(tempStr.Substring(2, 2));
                ModelName = nowTag + tempStr.Substring(2, 2);

                SetUItext.FindText();

                Loaders[ID].SceneModel.transform.localPosition = Loaders[ID].localPosV3;
                Loaders[ID].SceneModel.transform.localEulerAngles = Loaders[ID].RotaV3;
                Loaders[ID].SceneModel.transform.localScale = Loaders[ID].ScaleV3;

                AR_ShowTarget[ID].ShowEffect();
            }
        }
        

        IEnumerator LoderModel(int ID)
        {
            if (Loaders[ID].ModelAsset == null || Loaders[ID].SceneModel == null)
            {
                if (Loaders[ID].ModelAsset == null)
                {
                    Loaders[ID].AssetFile();
                    // AssetFile is called and the coroutine resumes only once WaitLoader returns
                    // true.
                    yield return new WaitUntil(() => Loaders[ID].WaitLoader());
                }

                GameObject model = Loaders[ID].ModelAsset as GameObject;

                if (model != null && Loaders[ID].SceneModel == null)
                {
                    AssetList.Add(Loaders[ID]);
                    // Example: with AssetLimt 3, the fourth model added evicts AssetList[0]. Its
                    // assets are cleared and its scene copy destroyed, so a later scan of that
                    // card loads it again.
                    if (AssetList.Count > AssetLimt)
                    {
                        AssetList[0].ModelAsset = null;
                        Destroy(AssetList[0].VoiceAsset);
                        AssetList[0].VoiceAsset = null;
                        AssetList[0].Asset.Unload(true);
                        AssetList[0].AssetsComplete = false;
                        Destroy(AssetList[0].SceneModel);
                        AssetList[0].SceneModel = null;
                        AssetList.Remove(AssetList[0]);
                    }

                    GameObject sceneModel = Instantiate(model);
                    sceneModel.isStatic = true;
                    sceneModel.transform.parent = Loaders[ID].transform;
                    sceneModel.transform.localPosition = model.transform.localPosition;
                    sceneModel.transform.localEulerAngles = model.transform.localEulerAngles;
                    sceneModel.SetActive(true);

                    nowTag = model.name.Substring(0, 2);
                    nowID = Convert.ToInt32(model.name.Substring(2, 2));
                    ModelName = nowTag + model.name.Substring(2, 2);
                    nowModel = sceneModel;

                    SetUItext.FindText();

                    sceneModel.transform.localPosition = Loaders[ID].localPosV3;
                    sceneModel.transform.localEulerAngles = Loaders[ID].RotaV3;
                    sceneModel.transform.localScale = Loaders[ID].ScaleV3;
                    AR_ShowTarget[ID].ShowEffect();
                    
                    // Set last, because until here SetAllData still treats this loader as unloaded
                    // and Update skips it.
                    Loaders[ID].SceneModel = sceneModel;
                }
            }
        }
    }
}
