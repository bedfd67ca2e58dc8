/*
 * Drives the main menu. StartScene stores a scene index and swaps the canvas for the character
 * picker. ChooseCharacter saves the pick under Character and loads the stored scene. The other
 * methods switch between the menu, the customize panel and Gallery.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {
    public GameObject menuBtn;
    public GameObject custom;
    public GameObject character;
    int sceneNum;
    void Awake () {
        // Resets timeScale, since the previous scene may have left it at 0.
        Time.timeScale = 1;
    }
    public void StartScene(int n)
    {
        sceneNum = n;
        GetComponent<Canvas>().enabled=false;
        character.SetActive(true);
    }
    public void ChooseCharacter(int c)
    {
        PlayerPrefs.SetInt("Character", c);
        SceneManager.LoadScene(sceneNum);
    }
    public void OpenGallery()
    {
        GetComponent<Gallery>().OpenGalleryOnClick();
    }
    public void OpenMenu()
    {
        gameObject.SetActive(true);
        menuBtn.SetActive(false);
    }
    public void Custom()
    {
        custom.SetActive(true);
        gameObject.SetActive(false);
    }
}
