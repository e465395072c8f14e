/*
 * Runs a lobby tutorial that advances one entry of instructionText on each accepted tap and
 * highlights one lobby element per step. Start slides the panel into view, shows the first entry
 * and accepts taps after two seconds. ClickEvent advances instructionIndex and blocks taps for
 * another two seconds. ChangeInstruction shows the new entry with a punch effect and a sound,
 * clears all highlights, then enables the line for that index. Once the index passes the last
 * entry, it stores a completion flag in PlayerPrefs and destroys the panel.
 */
using System;
using UnityEngine;
using Assets.Scripts.Common_Scripts;

public class TutorialScriptMenuLobby : MonoBehaviour
{
    public TextMesh infoText;
    public TextMesh LanjutBtn;
    public string[] instructionText;

    public GameObject[] arrows;

    public GameObject lineBalance;
    public GameObject lineBack;
    public GameObject lineTiket;
    public GameObject lineLeaderboard;
    public GameObject lineVideo;
    public GameObject lineRate;
    public GameObject lineStore;
    public GameObject lineSetting;

    GameObject Theme1;
    GameObject Theme2;
    GameObject Theme3;
    GameObject Theme4;
    GameObject Theme5;
    GameObject Theme6;
    GameObject Theme7;
    GameObject Theme8;

    public GameObject btnSelesai;
    public GameObject btnLanjut;

    public int instructionIndex;
    internal static int instructionShown;

    bool enableTouch = false;

    //Singleton Object
    public static TutorialScriptMenuLobby instance = null;

    public GameObject stripGo;

    private void Awake()
    {
        //Singleton Object
        instance = this;
    }

    private void Start()
    {
        transform.position = new Vector3(0, 0, -3f);
        iTween.Defaults.easeType = iTween.EaseType.easeOutExpo;
        // Starts 4 units below the fixed position at z = -3 and eases back up to it over one
        // second.
        iTween.MoveFrom(gameObject, (transform.position - new Vector3(0, 4, 0)), 1f);

        HideAllArrows();

        instructionIndex = 0;
        // Step 0 turns on no highlight line, because ChangeInstruction only maps indexes 1 to 9.
        ReformatTextMesh(instructionText[0]);

        Invoke("EnableTouch", 2f);
    }

    //Enable user to click on screen after 2 seconds
    void EnableTouch()
    {
        enableTouch = true;
    }

    //Hides all arrows
    void HideAllArrows()
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].SetActive(false);
        }

        btnSelesai.SetActive(false);
        btnLanjut.SetActive(true);
    }

    /// <summary>
    /// Called when tap is detected on screen if enabletouch is true
    /// INcreases instructionIndex by 1 and calls ChangeInstruction()
    /// </summary>
    public void ClickEvent()
    {
        if (!enableTouch)
            return;
        // Blocks taps before advancing, so taps during the two-second wait are ignored until
        // EnableTouch runs again.
        enableTouch = false;
        instructionIndex++;
        ChangeInstruction();
       
        Invoke("EnableTouch", 2f);
    }

    //Method to change instructions
    void ChangeInstruction()
    {
        //Destroy the object if all instructions are shown to user
        if (instructionIndex >= instructionText.Length)
        {
            // Stores the completion flag before the panel destroys itself, so the flag is written
            // on the last step.
            PlayerPrefs.SetInt(PreferenceNames.InstructgameLobby, 1);
            Destroy(gameObject);
            return;
        }
        LanjutBtn.text = "Lanjut";
        iTween.PunchScale(infoText.gameObject, new Vector3(0.2f, 0.2f, 0.2f), 1f);
        SoundFxManager.instance.instructionChageSound.Play();
        ReformatTextMesh(instructionText[instructionIndex]);

        // HideAllArrows also restores the continue button and hides the finish button, so each
        // step starts from the same state before its one highlight is enabled.
        HideAllArrows();
        if (instructionIndex == 1)
        {
            lineBack.SetActive(true);
        }
        else if (instructionIndex == 2)
        {
            lineBalance.SetActive(true);
        }
        else if (instructionIndex == 3)
        {
            lineTiket.SetActive(true);
        }
        else if (instructionIndex == 4)
        {
            lineLeaderboard.SetActive(true);
        }
        else if (instructionIndex == 5)
        {
            lineVideo.SetActive(true);
        }
        else if (instructionIndex == 6)
        {
            lineRate.SetActive(true);
        }
        else if (instructionIndex == 7)
        {
            lineStore.SetActive(true);
        }
        else if (instructionIndex == 8)
        {
            lineSetting.SetActive(true);
        }
        else if (instructionIndex == 9)
        {
            // Index 9 swaps the continue button for the finish button. With ten entries, the next
            // tap reaches index 10 and ends the tutorial.
            LanjutBtn.text = "Selesai";
            btnSelesai.SetActive(true);
            btnLanjut.SetActive(false);
        }
    }

    //To enable the pay table menu tutorial
    internal void EnableTutorail()
    {
        infoText.gameObject.SetActive(true);
        stripGo.SetActive(true);
        GetComponent<Collider>().enabled = true;
        // Advances one step like ClickEvent does, but without checking or blocking taps.
        instructionIndex++;

        ChangeInstruction();
    }

    internal void ResetPayTableButtonPosition()
    {
        // Hides the text and strip again; EnableTutorail shows them and advances a step.
        HideAllArrows();
        infoText.gameObject.SetActive(false);
        stripGo.SetActive(false);
    }

    //Reformat the textMesh
    void ReformatTextMesh(string data)
    {
        // A vertical bar marks a line break, so "Tap|here" displays as two lines.
        data = data.Replace("|", Environment.NewLine);
        infoText.text = data;
    }
}
