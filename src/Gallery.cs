using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gallery : MonoBehaviour {
    public Menu menu;
    public Button loadImage;
    public Text debug;
    public Image displayedImage;
    public void OpenGalleryOnClick()
    {
        StartCoroutine(OpenGalleryCoroutine());
    }
    void Awake()
    {
        // The reuse button is enabled only when the saved character is 4, the one that shows the
        // stored picture.
        if(PlayerPrefs.GetInt("Character")==4)
        {
            loadImage.interactable = true;
        }
    }
    public void LoadPreviousImage()
    {
        menu.ChooseCharacter(4);
    }
    IEnumerator OpenGalleryCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        // On other platforms the coroutine ends without opening a picker.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            yield return new WaitForEndOfFrame();

            NativeGallery.GetImageFromGallery((path) =>
            {
                if (!string.IsNullOrEmpty(path))
                {
                    StartCoroutine(DisplaySelectedImage(path));
                }

            }, "Select a PNG image", "image/png");
        }
    }
    IEnumerator DisplaySelectedImage(string path)
    {
        WWW www = new WWW("file://" + path); 
        PlayerPrefs.SetString("PicLoacation","file://"+path);
        // The scene load waits until the WWW request has finished.
        yield return www;
        menu.ChooseCharacter(4);
    }
}
