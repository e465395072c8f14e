/*
 * Holds a Text reference for a result message and has no behavior.
 */
using Assets.Scripts.Common_Scripts;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelResultBlackJack : MonoBehaviour {

    public Text TextMessage;
}
