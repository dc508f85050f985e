/*
 * Drives the weapon selector. It has a main button that opens and closes a row of buttons, one for
 * each non-empty gun set of the weapon control, plus an icon that shows the current weapon type.
 * InitWeaponType resets the state, rebuilds the buttons, opens the row and selects the given type.
 * Each button carries its gun-set index as context, so a click tells the weapon control to switch
 * and refreshes the highlighted sprites. If the main button is pressed before any build, the row
 * is built on demand.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BattleWeaponIcon : MonoBehaviour
{

    public GameObject m_WeaponButton;           //主武器按钮
    public GameObject m_WeaponBtnsParent;       //显示武器列表按钮父节点
    public GameObject m_WeaponBtnPrefab;        //显示武器列表按钮
    private  List<GameObject> m_WeaponBtnsList = new List<GameObject>();        //显示武器列表按钮
    public Image m_CurWeapon;
    public Sprite[] m_WeaponIconSprites;
    public Sprite[] m_WeaponIconOnSprites;
    public  float m_PerLength = 135;
    public Sprite[] m_AttackWeaponIconList;
    /// <summary>
    /// 武器打开关闭状态的图片
    /// </summary>
    public Sprite SelectWeaponOpenPic;
    public Sprite SelectWeaponClosePic;
    public SpriteState SelectWeaponOpenState;
    public SpriteState SelectWeaponCloseState;
    //********主逻辑需要的参数
    private bool _isInitButton = false;
    /// <summary>
    /// Holds the gun-set index whose button gets the highlighted sprite. The same index selects the
    /// main icon from m_AttackWeaponIconList.
    /// </summary>
    private int _nowWeaponType = 0;


    void Start()
    {
    }
    void ResetWeaponBtnStatus()
    {
        UGUIListener.Get(m_WeaponButton).onClick = OnClickMainWeapon;
        _nowWeaponType = 0;
        _isInitButton = false;
        m_WeaponBtnsParent.SetActive(false);
    }
    /// <summary>
    ///init类型经过为武器的类型
    /// </summary>
    /// <param name="initType"></param>
    public void InitWeaponType(int initType)
    {
        // The reset hides the row first, so the ShowWeaponIcons toggle below always leaves it
        // open.
        ResetWeaponBtnStatus();
        // Types 0 and 1 also switch the weapon control into its gun use mode before the current
        // weapon is changed.
        if (initType == 0 || initType == 1)
        {
            UIManager.ins.GetCompByName<WeaponControl>("CtrlUI").SetGunUseType();
        }
          
        GetData();
        ShowWeaponIcons();
        UIManager.ins.GetCompByName<WeaponControl>("CtrlUI").ChangeCurrentWeapon(initType);
        SetWeaponIcon(initType);
    }
    //根据运载部队获取数据
    void GetData()
    {
        // The array index is the weapon type, and the sprite arrays below are indexed the same
        // way.
        List<Wars_NavalGun>[] gunSets = UIManager.ins.GetCompByName<WeaponControl>("CtrlUI")._gunSets;
        //首先进行清理
        for (int i = 0; i < m_WeaponBtnsList.Count; i++)
        {
            DestroyImmediate(m_WeaponBtnsList[i]);
            m_WeaponBtnsList[i] = null;
        }
        m_WeaponBtnsList.Clear();
        if (gunSets == null) return;
        for (int i = 0; i < gunSets.Length; i++)
        {
            if (gunSets[i].Count > 0)
            {
                GameObject go = GameObject.Instantiate(m_WeaponBtnPrefab);
                go.transform.SetParent(m_WeaponBtnsParent.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localEulerAngles = Vector3.zero;
                // Buttons are placed to the left by gun-set index, not by how many were built.
                // With m_PerLength 135, index 0 sits at x = -135 and index 2 at -405 even when
                // index 1 is empty.
                go.transform.localPosition = new Vector3(-(i + 1) *m_PerLength, 0, 0);
                
                if (_nowWeaponType ==i)
                {
                    go.GetComponent<Image>().sprite = m_WeaponIconOnSprites[i];
                }
                else
                {
                     go.GetComponent<Image>().sprite = m_WeaponIconSprites[i];
                }
                go.SetActive(true);
                // The gun-set index stored here is read back by both click handlers and by
                // SetWeaponIcon.
                UIContext.Attach(go, i);
                UGUIListener.Get(go).onClick = OnClickOtherWeapon;
                m_WeaponBtnsList.Add(go);
            }
        }
        _isInitButton = true;
    }
    void OnDestroy()
    {
        if (m_WeaponButton != null)
        {
            UGUIListener.Get(m_WeaponButton).onClick = null;
        }
    }
    //点击武器选择
    void OnClickMainWeapon(GameObject obj)
    {
        // Builds the buttons only if no build has happened since the last reset.
        if (!_isInitButton) GetData();
        ShowWeaponIcons();
    }

    void ShowWeaponIcons()
    {
        // Each call flips the row. The main button shows the open picture while the row is hidden
        // and the close picture while it is shown.
        m_WeaponBtnsParent.SetActive(!m_WeaponBtnsParent.activeSelf);
        if (!m_WeaponBtnsParent.activeSelf)
        {
            m_WeaponButton.GetComponent<Image>().sprite = SelectWeaponOpenPic;
            m_WeaponButton.GetComponent<Button>().spriteState = SelectWeaponOpenState;
        }
        else
        {
            m_WeaponButton.GetComponent<Image>().sprite = SelectWeaponClosePic;
            m_WeaponButton.GetComponent<Button>().spriteState = SelectWeaponCloseState;
        }

    }
    //点击其他武器
    void OnClickOtherWeapon(GameObject obj)
    {
        int chosenWeaponType = UIContext.Get<int>(obj);
        UIManager.ins.GetCompByName<WeaponControl>("CtrlUI").ChangeCurrentWeapon(chosenWeaponType);
        TargetingSystem.SetIsOverRangeMax();
        SetWeaponIcon(chosenWeaponType);
    }
    /// <summary>
    /// Does the same as the private click handler, but is public so that code outside this class
    /// can select a weapon through a button object.
    /// </summary>
    public void ClickWeapon(GameObject obj)
    {
        int chosenWeaponType = UIContext.Get<int>(obj);
        UIManager.ins.GetCompByName<WeaponControl>("CtrlUI").ChangeCurrentWeapon(chosenWeaponType);
        TargetingSystem.SetIsOverRangeMax();
        SetWeaponIcon(chosenWeaponType);
    }
    public List<GameObject> GetClickWeapon()
    {
        return m_WeaponBtnsList;
    }
    public void SetWeaponIcon(int whichType)
    {
        //将主武器的rui设置为相应的图标
        //选中的背景设置
        _nowWeaponType = whichType;
        for (int i = 0; i < m_WeaponBtnsList.Count; i++)
        {
            // Sprites are chosen by the stored gun-set index, not by list position, because empty
            // sets leave no button and shift the positions.
            int key = UIContext.Get<int>(m_WeaponBtnsList[i]);
            if (whichType == key)
            {
                m_WeaponBtnsList[i].GetComponent<Image>().sprite = m_WeaponIconOnSprites[key];
            }
            else
            {
                m_WeaponBtnsList[i].GetComponent<Image>().sprite = m_WeaponIconSprites[key];
            }
        }
        //将最左边的武器类型设置正确
        m_CurWeapon.sprite = m_AttackWeaponIconList[whichType];
    }
    /// <summary>
    /// Selects the first built button, which is the lowest non-empty gun set, as if it had been
    /// clicked. With no buttons it does nothing.
    /// </summary>
    public void ResetWeaponIcon()
    {
        if (m_WeaponBtnsList.Count != 0)
        {
            OnClickOtherWeapon(m_WeaponBtnsList[0]);
        }
    }
}
