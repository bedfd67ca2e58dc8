/*
 * Lets the player cycle three clothing slots, each shown by an Image whose sprite comes from the
 * matching array, and keeps the choices in PlayerPrefs. GetClothes restores the saved indices on
 * Awake, ChangeClothes steps one slot, and Close writes all three back and returns to the menu.
 * For each slot, index 0 hides the Image, and indices 1 to 3 show array entries 0 to 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class Customize : MonoBehaviour
{
    public GameObject menu;
    public Sprite[] lebases;
    public Sprite[] shalvars;
    public Sprite[] sars;
    public Image Lebas;
    public Image Shalvar;
    public Image Sar;
    /// <summary>
    /// Each slot index stays between 0 and 3 once it has been normalised.
    /// </summary>
    int lebasInt, shalvarInt, sarInt;
    private void Awake()
    {
        GetClothes();
    }
    /// <summary>
    /// slot: 0 top, 1 trousers, 2 head. Each call moves that slot one step through the
    /// cycle none, item 1, item 2, item 3, then back to none.
    /// </summary>
    public void ChangeClothes(int slot)
    {
        switch (slot)
        {
            case 0:
                lebasInt++;
                // After the increment, 4 wraps to 0 and hides the slot. For example, 3 becomes 4
                // and then 0, and the next call gives 1, which shows lebases[0].
                if(lebasInt==0|| lebasInt == 4)
                {
                    lebasInt = 0;
                    Lebas.gameObject.SetActive(false);
                }
                else
                {
                    Lebas.gameObject.SetActive(true);
                    Lebas.sprite = lebases[lebasInt-1];
                }
                break;
            case 1:
                shalvarInt++;
                if (shalvarInt == 0 || shalvarInt == 4)
                {
                    shalvarInt = 0;
                    Shalvar.gameObject.SetActive(false);
                }
                else
                {
                    Shalvar.gameObject.SetActive(true);
                    Shalvar.sprite = shalvars[shalvarInt-1];
                }
                break;
            case 2:
                sarInt++;
                if (sarInt == 0 || sarInt == 4)
                {
                    sarInt = 0;
                    Sar.gameObject.SetActive(false);
                }
                else
                {
                    Sar.gameObject.SetActive(true);
                    Sar.sprite = sars[sarInt-1];
                }
                break;
        }
    }
    /// <summary>
    /// A saved value of 4 is treated like 0, so the slot starts hidden and its index is reset.
    /// </summary>
    public void GetClothes()
    {
        // Missing keys read as 0, so on a first run all three slots start hidden.
        lebasInt = PlayerPrefs.GetInt("Lebas");
        shalvarInt = PlayerPrefs.GetInt("Shalvar");
        sarInt = PlayerPrefs.GetInt("Sar");
        if (lebasInt == 0 || lebasInt == 4)
        {
            lebasInt = 0;
            Lebas.gameObject.SetActive(false);
        }
        else
        {
            Lebas.gameObject.SetActive(true);
            Lebas.sprite = lebases[lebasInt -1];
        }
        if (shalvarInt == 0 || shalvarInt == 4)
        {
            shalvarInt = 0;
            Shalvar.gameObject.SetActive(false);
        }
        else
        {
            Shalvar.gameObject.SetActive(true);
            Shalvar.sprite = shalvars[shalvarInt -1];
        }
        if (sarInt == 0 || sarInt == 4)
        {
            sarInt = 0;
            Sar.gameObject.SetActive(false);
        }
        else
        {
            Sar.gameObject.SetActive(true);
            Sar.sprite = sars[sarInt -1];
        }
    }
    /// <summary>
    /// ChangeClothes only updates the fields, so this is the one place the choices are written to
    /// PlayerPrefs.
    /// </summary>
    public void Close()
    {
        PlayerPrefs.SetInt("Lebas", lebasInt);
        PlayerPrefs.SetInt("Shalvar",shalvarInt);
        PlayerPrefs.SetInt("Sar",sarInt);
        menu.SetActive(true);
        gameObject.SetActive(false);
    }
}
