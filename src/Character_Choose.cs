/*
 * Applies the character index saved under Character to the game scene in Awake. It activates that
 * character's object, gives its Animator to GameManagement and fills the three result texts. It
 * also hands the character's clips, maxRange and plus to AudioManagment. Index 4 additionally
 * loads the picture saved by Gallery into the character's additional image.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so each entry of the characters array can be filled in the Inspector.
/// </summary>
[Serializable]
public class Character
{
    public GameObject Object;
    public String Name;
    public AudioClip[] audioClips;
    public int maxRange;
    public int[] plus;
    public string notWin;
    public string win;
    public string lose;
    public Image additional;
}
public class Character_Choose : MonoBehaviour
{
    public Character[] characters;
    public Character character;
    public GameManagement management;
    public Text notWin;
    public Text win;
    public Text lose;
    public AudioManagment audioManagment;
    void Awake()
    {
        audioManagment = Camera.main.gameObject.GetComponent<AudioManagment>();
        management = Camera.main.gameObject.GetComponent<GameManagement>();
        // PlayerPrefs returns 0 for a missing key, so the first character is used until one has
        // been chosen.
        character = characters[PlayerPrefs.GetInt("Character")];
        if (PlayerPrefs.GetInt("Character") == 4)
        {
            // Read and decoded at once: a WWW's texture is only a placeholder until its download is done.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(new Uri(PlayerPrefs.GetString("PicLoacation")).LocalPath));

            character.additional.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
        character.Object.SetActive(true);
        management.animator = character.Object.GetComponent<Animator>();
        notWin.text = character.notWin;
        win.text = character.win;
        lose.text = character.lose;
        audioManagment.audioClips = character.audioClips;
        audioManagment.maxRange = character.maxRange;
        audioManagment.plus = character.plus;
        // Awake runs before GameManagement.Start, which displays startString in ultimate mode, so
        // the name is ready in time.
        if(management.ultimate)
        management.startString = character.Name;
    }
}
