/*
 * Runs a step-by-step dialog for one dialog ID and exposes it to the view through bindable
 * properties. InitActDialog asks ActDialogManager for the start node, takes its per-language fonts
 * and optional camera framing, then renders that node. Next advances the manager and renders the
 * new node, and UpdateLanguage re-renders the current node after LanguageIndex changes.
 * UpdateDialog writes speaker name, portrait and text, falling back to the previous node's name
 * and portrait when a node leaves them empty. ResumeBack restores the level camera and records the
 * dialog ID in the save data. InitActDialog must run first, since it sets DialogFonts and
 * CurrentNode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using System;
using ACTDialog;
using TMPro;
using RealScene.Level;

public class AVGDialogVM : ViewModelBase
{
    public TBindableProperty<Sprite> CharacterSprite = new TBindableProperty<Sprite>();
    public TBindableProperty<(string, TMP_FontAsset)> Name = new TBindableProperty<(string, TMP_FontAsset)>();
    public TBindableProperty<(string, TMP_FontAsset)> ContentL = new TBindableProperty<(string, TMP_FontAsset)>();
    public TBindableProperty<(string, TMP_FontAsset)> ContentR = new TBindableProperty<(string, TMP_FontAsset)>();
    private int DialogID;
    public int LanguageIndex = 0;
    /// <summary>
    /// Fallback name for nodes with an empty name; it is replaced by each non-empty name that gets
    /// shown.
    /// </summary>
    private string CacheName = "Doctor";
    private List<TMP_FontAsset> DialogFonts;
    private Sprite CacheSprite;
    private List<Transform> Containers = new List<Transform>();
    private bool useCamera = false;
    private ActBaseDialogNode CurrentNode;

    public void InitActDialog(int dialogID, Action<int, Sprite> cb)
    {
        DialogID = dialogID;
        this.CurrentNode = ActDialogManager.Instance.ShowDialogWithId(DialogID, true);
        var start = CurrentNode as ActDialogStartNode;
        DialogFonts = start.DialogFonts;
        useCamera = start.UseCamera;
        if (useCamera)
        {
            // The up vector is the look direction crossed with world up, then crossed back with
            // the direction; for CameraRot (0,0,1) this gives (0,1,0).
            Vector3 vc = Vector3.Cross(Vector3.Cross(start.CameraRot, new Vector3(0f, 1f, 0f)),start.CameraRot);
            Quaternion quaternion = Quaternion.LookRotation(start.CameraRot, vc);
            // The focus camera gets the node's move time plus an extra 1.3 seconds.
            CameraController.Instance.Init<FocusCamera>(start.CameraPos, quaternion, start.CameraMoveTime + 1.3f);
            CameraController.Instance.Use<FocusCamera>();
        }

        UpdateDialog(CurrentNode, cb);
    }

    public void SetContainers(Transform[] containers)
    {
        Containers.AddRange(containers);
    }

    public void UpdateLanguage(Action<int, Sprite> cb)
    {
        UpdateDialog(CurrentNode, cb);
    }

    public bool Next(Action<int, Sprite> cb)
    {
        CurrentNode = ActDialogManager.Instance.NextStep(DialogID);
        return UpdateDialog(CurrentNode, cb);
    }

    public void ResumeBack()
    {
        if (useCamera)
        {
            CameraController.Instance.Use<LevelCamera>();
        }
        DataArchive.Instance.DataStorage.AVGRecord.Add(DialogID);
    }

    /// <summary>
    /// Returns true only when a line was shown, and false on too few fonts, an end node or a null
    /// node, so Next's result tells the caller whether the dialog continues.
    /// </summary>
    private bool UpdateDialog(ActBaseDialogNode node, Action<int, Sprite> cb)
    {
        // LanguageIndex indexes DialogFonts, CharacterName and DialogLines alike, so it must be
        // below the number of fonts.
        if (DialogFonts.Count <= LanguageIndex)
        {
            Debug.LogError("Fonts in start node is not enough");
            return false;
        }

        if (node is ActEndHandleNode endNode)
        {
            return false;
        }
        else if (node != null)
        {
            Name.Value = (node.CharacterName[LanguageIndex],  DialogFonts[LanguageIndex]);
            if (Name.Value.Item1 == null || Name.Value.Item1 == "")
            {
                Name.Value = (CacheName, DialogFonts[LanguageIndex]);
            }

            CacheName = Name.Value.Item1;

            Sprite sprite = node.CharacterPotrait;
            // The first ';'-separated field of AdditionalText picks the side: "0;..." selects
            // ContentL and "1;..." selects ContentR; if it does not parse, index stays 0 and the
            // left box is used.
            string[] additionalData = node.AdditionalText.Split(';');
            int index = 0;
            try
            {
                index = int.Parse(additionalData[0]);
            }
            catch
            {
                Debug.LogError("Need AdditionalText splited with ';'");
            }

            // The side index and the node's own portrait, which may be null, reach the callback
            // before the text is written.
            cb?.Invoke(index, sprite);
            StartCoroutine(WriteText((node.DialogLines[LanguageIndex], DialogFonts[LanguageIndex], index)));

            // A node without a portrait keeps showing the last portrait.
            CharacterSprite.Value = node.CharacterPotrait;
            if (CharacterSprite.Value == null)
            {
                CharacterSprite.Value = CacheSprite;
            }
            CacheSprite = CharacterSprite.Value;
            return true;
        }
        else
        {
            Debug.LogWarning("Don't Leave the Dialog alone. Add an End Handle Node behind it;");
            return false;
        }
    }

    IEnumerator WriteText((string, TMP_FontAsset, int) value)
    {
        GetCurrentContent(value.Item3).Value = (value.Item1, value.Item2);
        yield return null;
    }

    /// <summary>
    /// Any index other than 0 maps to the right-hand content.
    /// </summary>
    private TBindableProperty<(string, TMP_FontAsset)> GetCurrentContent(int index)
    {
        if (index == 0)
            return ContentL;
        else
            return ContentR;
    }


    protected override void OnValueChanged()
    {

    }

    protected override void UpdateProperties()
    {

    }
}
