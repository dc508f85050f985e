/*
 * Keeps one audio manager alive across scenes that pools Fabric sound objects and plays 2D
 * interface sounds and background music. 3D sounds come from four pools: per-name lists for
 * generic and shell-explosion sounds, per-gun, per-type lists for firing sounds, and a list of
 * idle looping plane sounds. A play call takes the first pooled object, moves it, posts its unique
 * event name to the Fabric EventManager and removes it from the list, and the ReBack methods
 * append it again. Update binds or frees looping plane sounds per seat each frame. The PlayerPrefs
 * keys SYRITRAAudio and SYRITRAMusic gate playback, and the switch events change volumes live.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using NFLCfg;
using Fabric;

/// <summary>
/// 场景音效管理
/// </summary>
public class SourceManager2 : MonoBehaviour
{
    //实例持有
    public static SourceManager2 ins;

    [HideInInspector]
    public string MenuMusicName;
    #region 音效按类型存放，并根据类型播放相应的音效,实现预加载音效

    //音效主组件
    public GameObject MusicCom;
    //主界面大场景背景音乐
    private bool isPlaying = false;

    //音效父tr
    public Transform AudioParent;

    #region 枪械区域

    //播放枪炮声时区分音效资源，实例Name的下标值
    private int otherEventIndex = 0;
    private int planeEventIndex = 0;
    private int bulletEventIndex = 0;
    private int gunEventIndex = 0;

    //枪炮音效类组
    //      枪ID，          音效类型， 音效组
    private Dictionary<int, Dictionary<int, List<GameObject>>> GunSoundDic =
        new Dictionary<int, Dictionary<int, List<GameObject>>>();

    //炮弹音效类组
    private Dictionary<string, List<GameObject>> BulletSoundDic =
        new Dictionary<string, List<GameObject>>();

    //飞机飞行音效
    private Dictionary<int, GameObject> PlaneSoundDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Idle plane-loop objects waiting to be bound to a seat; PlaneSoundDic holds the ones in use,
    /// so an object sits in exactly one of the two at a time.
    /// </summary>
    private List<GameObject> PlaneSoundList = new List<GameObject>();

    private float timer = 1.0f;

    //音效计数
    static Dictionary<string, int> soundCounts;

    //音效类型
    public enum SoundDistanceType
    {
        //近音效
        Near = 1,
        //中踩音效
        Middle,
        //远音效
        Far,
    }

    #endregion 枪械区域

    #region 3D Normal音效区域

    //其他Normal音效类组
    private Dictionary<string, List<GameObject>> otherSoundDic = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// 音效路径类型：
    ///         音乐
    ///         炮弹
    ///         开火
    ///         飞机
    /// </summary>
    public enum SoundPathType
    {
        //音乐
        BGM = 1,
        //炮弹
        Bullet,
        //开火
        Fire,
        //飞机
        Plane,
    }

    #endregion 3D Normal音效区域

    #region Music、Audio 2D音效区域

    #region 记录歌曲名字、clip

    //每首歌所有音效文件名字
    private Dictionary<string, AudioClip> MusicClipDic = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Clip resource names per music child; LoadMusicClips picks the list by the child's GameObject
    /// name, and InitAudioOrRandComClip assigns them by position.
    /// </summary>
    public List<string> loginClips = new List<string>();
    //码头
    public List<string> main01Clips = new List<string>();
    //asia
    public List<string> main02Clips = new List<string>();
    //war（新疆、东海）
    public List<string> main03Clips = new List<string>();
    //东海地图海域等待音效
    public List<string> waitClips = new List<string>();
    //火车出现音效
    public List<string> startClips = new List<string>();
    //东海地图交火音效
    public List<string> commonBattleClips = new List<string>();
    //新疆地图交火音效
    public List<string> heightBattleClips = new List<string>();
    //胜利前音效
    public List<string> willWinClips = new List<string>();
    //教学
    public List<string> tutorialClips = new List<string>();

    #endregion 记录歌曲名字、clip

    //记录2D音效
    private Dictionary<string, AudioClip> AudioClipDic = new Dictionary<string, AudioClip>();

    #endregion Music、Audio 2D音效区域

    #endregion 音效按类型存放，并根据类型播放相应的音效,实现预加载音效

    /// <summary>
    /// A copy created when a scene loads again destroys itself before subscribing, so the event
    /// handlers below are only ever registered by the first instance.
    /// </summary>
    void Awake()
    {
        //场景再次加载时带来的副本销毁，保留最先的实例
        if (ins != null && ins != this)
        {
            // Returning here matters: without it the copy would overwrite ins and subscribe a
            // second set of handlers.
            Destroy(gameObject);
            return;
        }
        //持有实例
        ins = this;
        //转场景不销毁
        DontDestroyOnLoad(this.gameObject);

        // These subscriptions are removed in OnDestroy; for a destroyed copy the removals find no
        // matching delegate, and in C# removing one that is not there has no effect.
        EventClass.OnMusicSwitchChange += OnMusicSwitchChange;
        EventClass.OnAudioSwitchChange += _onAudioSwitchChange;
        EventClass.OnChangeScene += _onChangeScene; ;
    }

    /// <summary>
    /// Event-name counters restart at 0 here; Clear3DSourceObjs does not reset them, so names keep
    /// counting upward after a clear and stay unique among live objects.
    /// </summary>
    void Start()
    {
        bulletEventIndex = 0;
        gunEventIndex = 0;
        planeEventIndex = 0;
        otherEventIndex = 0;
    }

	/// <summary>
	/// Unsubscribing keeps the static EventClass events from calling into a destroyed manager.
	/// </summary>
	void OnDestroy()
	{
		EventClass.OnMusicSwitchChange -= OnMusicSwitchChange;
		EventClass.OnAudioSwitchChange -= _onAudioSwitchChange;
		EventClass.OnChangeScene -= _onChangeScene; ;
	}

	/// <summary>
	/// Plane tracking runs every frame because planes move and enter or leave range continuously.
	/// </summary>
	void Update()
	{
		PlayNearAllPlanesSound();
	}

    //播放3D Normal音效
    #region 播放3D Normal音效

    /// <summary>
    /// 播放3DNormal音效
    /// </summary>
    /// <param name="soundName">播放音效名字</param>
    /// <param name="soundPos">播放位置</param>
    public void PlayOther3DSound(string soundName, Vector3 soundPos)
    {
        //音效不被打开时，直接返回掉
        if (PlayerPrefs.GetInt("SYRITRAAudio") != 1)
            return;

        //音效字典中不包括，创建键值对
        if (!otherSoundDic.ContainsKey(soundName))
        {
            //新音效建List集合
            List<GameObject> ls = new List<GameObject>();

            //加载音效
            object o = LoadObjFromResourceFolder(soundName);
            //转U3D Object为 GameObj
            if (o != null)
            {
                // Only the first instance for a new name is created here; more copies are made
                // lazily in the branch below when every pooled copy is out playing.
                GameObject nobj = Instantiate(o as GameObject);
                Fabric.Component c = nobj.GetComponent<Fabric.Component>();
                //初始化预制合法
                if (c != null)
                {
                    nobj.SetActive(true);
                    // Each pool numbers its objects from its own counter under its own prefix. The
                    // event name is set before Initialise and is what PostEvent later uses to
                    // address this one instance.
                    nobj.GetComponent<EventListener>()._eventName = "Other" + (otherEventIndex++);
                    //创建父子关系
                    nobj.transform.parent = transform;
                    // Parenting under this manager, whose GameObject is marked DontDestroyOnLoad,
                    // keeps pooled instances alive across scene loads; the local transform is
                    // reset so the later world-position assignment alone places the sound.
                    nobj.transform.localPosition = Vector3.zero;
                    nobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    nobj.transform.localScale = Vector3.one;
                    c.Initialise(null, false);
                }

                //加进队列
                ls.Add(nobj);

                //创建键值对
                otherSoundDic.Add(soundName, ls);
            }
        }
        //音效字典已存在，缓存queue已耗尽，则新建
        else if (otherSoundDic[soundName].Count == 0)
        {
            //创建Other音效
            object o = LoadObjFromResourceFolder(soundName);
            //执行创建对象逻辑
            if (o != null)
            {
                //加载GameObject
                GameObject nobj = Instantiate(o as GameObject);
                // Runs when the pool list exists but is empty, which happens when all earlier
                // instances for this name are still playing and not yet handed back.
                Fabric.Component c = nobj.GetComponent<Fabric.Component>();
                if (c != null)
                {
                    nobj.SetActive(true);
                    nobj.GetComponent<EventListener>()._eventName = "Other" + (otherEventIndex++);
                    //创建父子关系
                    nobj.transform.parent = transform;
                    nobj.transform.localPosition = Vector3.zero;
                    nobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    nobj.transform.localScale = Vector3.one;
                    c.Initialise(null, false);
                }

                //添加缓存池
                otherSoundDic[soundName].Add(nobj);
            }
        }

        //资源缺失时没有可播放的对象
        if (!otherSoundDic.ContainsKey(soundName) || otherSoundDic[soundName].Count == 0)
            return;

        //从对象池中取出该对象
        GameObject sourceObj = otherSoundDic[soundName][0];

        //如果不包含回收脚本，则添加
        if (sourceObj.GetComponent<SoundObjReBackCtrl>() == null)
        {
            // The recycle helper is added once per object and reused on every later play of the
            // same instance.
            sourceObj.AddComponent<SoundObjReBackCtrl>();
        }

        // Position is set after activation, and the event is posted with the instance's own event
        // name, so only this copy plays even when several copies of the same sound exist.
        sourceObj.SetActive(true);
        //设置Other音效的位置
        sourceObj.transform.position = soundPos;
        //播放
        EventManager.Instance.PostEvent(sourceObj.GetComponent<EventListener>()._eventName);
        //矫正声音的位置
        sourceObj.transform.Find("AudioSource_1").localPosition = Vector3.zero;

        //检查是否超出最大播放时限，确保预播放的0.1秒不会因为场景变化而造成空指针异常
        sourceObj.GetComponent<SoundObjReBackCtrl>().RecycleSoundObj(soundName, SoundType.other);

        //缓存池中将该对象剔除
        otherSoundDic[soundName].RemoveAt(0);
    }

    /// <summary>
    /// 将other类型的对象回收至缓存池
    /// </summary>
    /// <param name="soundName"></param>
    /// <param name="curSourceObj"></param>
    public void ReBackToOther3DSoundDic(string soundName, GameObject curSourceObj)
    {
        // If the pool was cleared in the meantime the returned object is not added back, so it
        // leaves the pool for good.
        if (otherSoundDic.ContainsKey(soundName))
        {
            //动态关闭音效组件
            EventManager.Instance.PostEvent(curSourceObj.GetComponent<EventListener>()._eventName, EventAction.StopSound);
            //回收音效
            otherSoundDic[soundName].Add(curSourceObj);
        }
    }

    /// <summary>
    /// 播放玩家身边附近飞机的长音效
    /// </summary>
    private void PlayNearAllPlanesSound()
    {
        //音效不被打开时，直接返回掉 
        if (PlayerPrefs.GetInt("SYRITRAAudio") != 1)
            return;

        //玩家身边几公里范围内存在飞机
        Dictionary<int, Vector3> curSeatIDANDPlanPosDic = CommonFunc.Instance.GetPlayerNearbyPlanesPostion(5000);
        // The 5000 passed above is the search radius handed to GetPlayerNearbyPlanesPostion; the
        // result maps seat ID to plane position.
        if (curSeatIDANDPlanPosDic != null && curSeatIDANDPlanPosDic.Count > 0)
        {
            //增加玩家身边附近的飞机的长音效
            foreach (int seatID in curSeatIDANDPlanPosDic.Keys)
            {
                //新飞机导入到附近范围,并且没有播过长音效并且仍在播长音效
                if (PlaneSoundDic.ContainsKey(seatID))
                {
                    // A seat that already has a loop only has its sound moved to the plane's new
                    // position each frame; it is not posted again.
                    PlaneSoundDic[seatID].transform.position = curSeatIDANDPlanPosDic[seatID];
                }
                //新飞机导入范围，并且没有播过长音效且没在播长音效
                else
                {

                    //从缓存池中没有缓存音效obj
                    if (PlaneSoundList == null || PlaneSoundList.Count == 0)
                    {
                        //首次播放长音效，新加加载音效方式
                        //加载的速度较慢
                        object o = LoadObjFromResourceFolder("Amb_The_flight_of_plane");
                        //执行创建对象逻辑
                        if (o != null)
                        {
                            // A new plane-loop instance is created only when no idle one is left,
                            // so the number of instances grows to the largest count of planes
                            // nearby at once.
                            GameObject nobj = Instantiate(o as GameObject);
                            Fabric.Component c = nobj.GetComponent<Fabric.Component>();
                            if (c != null)
                            {
                                nobj.SetActive(true);
                                nobj.GetComponent<EventListener>()._eventName = "Plane" + (planeEventIndex++);
                                //创建父子关系
                                nobj.transform.parent = transform;
                                nobj.transform.localPosition = Vector3.zero;
                                nobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                nobj.transform.localScale = Vector3.one;
                                c.Initialise(null, false);

                                if (PlaneSoundList == null)
                                {
                                    PlaneSoundList = new List<GameObject>();
                                }
                                PlaneSoundList.Add(nobj);
                            }
                        }
                    }

                    //资源缺失时没有可播放的对象
                    if (PlaneSoundList.Count == 0)
                        continue;

                    //获取缓存池中对象
                    GameObject sourceObj = PlaneSoundList[0];

                    //设置Other音效的位置
                    sourceObj.SetActive(true);
                    // The idle object is placed, started and then moved from the idle list to
                    // PlaneSoundDic under this seat, so the next frame takes the branch that only
                    // updates position.
                    sourceObj.transform.position = curSeatIDANDPlanPosDic[seatID];
                    //播放
                    EventManager.Instance.PostEvent(sourceObj.GetComponent<EventListener>()._eventName);
                    //矫正声音的位置
                    sourceObj.transform.Find("AudioSource_1").localPosition = Vector3.zero;

                    //缓存池中将该对象剔除
                    PlaneSoundList.RemoveAt(0);

                    //将正在播放飞机引擎声对象加到缓存中
                    PlaneSoundDic.Add(seatID, sourceObj);
                }
            }

            //玩家身边附近的飞机将长音效进行回收
            if (PlaneSoundDic != null)
            {
                //容错：防止正在并发线程中对该字典进行修改，出现越界
                List<int> curSeatIDs = new List<int>(PlaneSoundDic.Keys);
                // Keys are copied to a list because removing entries from a Dictionary while
                // enumerating its Keys throws InvalidOperationException.
                foreach (int oldSeatID in curSeatIDs)
                {
                    // A seat missing from this frame's result has left range; its loop is
                    // deactivated and returned to the idle list rather than destroyed.
                    if (!curSeatIDANDPlanPosDic.ContainsKey(oldSeatID))
                    {
                        //播放结束之前进行回收
                        if (PlaneSoundList == null)
                        {
                            PlaneSoundList = new List<GameObject>();
                        }
                        
                        // Adding to the idle list before Remove keeps the object reachable from at
                        // least one collection, so Clear3DSourceObjs can still destroy it.
                        PlaneSoundList.Add(PlaneSoundDic[oldSeatID]);
                        PlaneSoundDic[oldSeatID].SetActive(false);
						PlaneSoundDic.Remove(oldSeatID);
                    }
                }
            }
        }
        else if (PlaneSoundDic != null && PlaneSoundDic.Count > 0)
        {
            //容错：防止正在并发线程中对该字典进行修改，出现越界
            List<int> curSeatIDs = new List<int>(PlaneSoundDic.Keys);
            // With no plane in range every bound loop is released the same way; when PlaneSoundDic
            // is already empty this branch is skipped.
            foreach (int oldSeatID in curSeatIDs)
            {
                //播放结束之前进行回收
                if (PlaneSoundList == null)
                {
                    PlaneSoundList = new List<GameObject>();
                }
                PlaneSoundList.Add(PlaneSoundDic[oldSeatID]);
                PlaneSoundDic[oldSeatID].SetActive(false);
				PlaneSoundDic.Remove(oldSeatID);
			}
        }
        //内存优化部分数据
        curSeatIDANDPlanPosDic = null;
    }

    #endregion 播放3D Normal音效

    //播放3D Bullet音效
    #region 播放3D Bullet音效

    /// <summary>
    /// 加载对象
    /// </summary>
    /// <param name="fileName">音效资源名</param>
    /// <returns></returns>
    public object LoadObjFromResourceFolder(string fileName)
    {
        // Maps a sound name to a Resources path through Wars_Values.AudioPathDic and loads it; an
        // empty path yields null, which callers treat as no sound to play.
        Object o = null;
        // The name must be a key of AudioPathDic; names here are the same strings callers use as
        // pool keys.
        string path = Wars_Values.AudioPathDic[fileName];
        if (path.Equals(string.Empty))
            return null;
        o = Resources.Load(path);
        return o;
    }

    /// <summary>
    /// 预缓存炮弹爆炸音效
    /// </summary>
    public void PreReload3DBulletSourceObjs()
    {
        // Preloads one instance per WarsGunSound row stored under 10001; rows that share a Path
        // add further copies to the same pool, and rows with an empty Path are skipped.
        List<WarsGunSoundCfg> bulletSoundCfgs = CfgMgr.Instance.GetFromMultipleDic<WarsGunSoundCfg>(CfgType.WarsGunSound, 10001);
        string soundName = string.Empty;
        if (bulletSoundCfgs != null && bulletSoundCfgs.Count > 0)
        {
            for (int index = 0; index < bulletSoundCfgs.Count; index++)
            {
                soundName = bulletSoundCfgs[index].Path;
                if (soundName.Equals(string.Empty))
                    continue;

                // Play3DBulletSound only plays names that got a pool here, so a shell sound whose
                // config row is missing or whose resource fails to load never plays.
                object o = LoadObjFromResourceFolder(soundName);
                //执行创建对象逻辑
                if (o != null)
                {
                    GameObject nobj = Instantiate(o as GameObject);
                    Fabric.Component c = nobj.GetComponent<Fabric.Component>();
                    if (c != null)
                    {
                        nobj.SetActive(true);
                        //赋初始名称
                        nobj.GetComponent<EventListener>()._eventName = "Bullet" + (bulletEventIndex++);
                        //创建父子关系
                        nobj.transform.parent = transform;
                        nobj.transform.localPosition = Vector3.zero;
                        nobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                        nobj.transform.localScale = Vector3.one;
                        c.Initialise(null, false);

                        //已创建实例，加入到对象池
                        if (BulletSoundDic.ContainsKey(soundName))
                        {
                            // Each preloaded copy gets its own "Bullet" event name, so for example
                            // two rows with the same path give a pool of two independently
                            // playable copies.
                            BulletSoundDic[soundName].Add(nobj);
                        }
                        else
                        {
                            List<GameObject> ls = new List<GameObject>();
                            ls.Add(nobj);
                            BulletSoundDic.Add(soundName, ls);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 播放炮弹音效
    /// </summary>
    /// <param name="soundName">炮弹音效名字</param>
    /// <param name="curPos">炮弹的当前位置</param>
    public void Play3DBulletSound(string soundName, Vector3 curPos)
    {
        //与主角玩家距离比较，超出范围则不播放该炮弹爆炸声音
        if (SYRITRASceneManager.player != null)
        {
            // Only the X and Z axes count; the squared distance is compared with 62500, which is
            // 250 squared, so an explosion at offset (200, 200) gives 80000 and is skipped while
            // one at (150, 150) gives 45000 and plays.
            Vector2 offset = new Vector2(curPos.x - SYRITRASceneManager.player.transform.position.x, curPos.z - SYRITRASceneManager.player.transform.position.z);
            if (offset.x * offset.x + offset.y * offset.y > 62500)
                return;
        }

        //音效不被打开时，直接返回掉
        if (PlayerPrefs.GetInt("SYRITRAAudio") != 1)
            return;
        

        //容错
        if (EventManager.Instance == null)
            return;
        
        //音效字典中不包括，直接返回
        if (!BulletSoundDic.ContainsKey(soundName))
        {
            // No pool for this name means it was never preloaded, and this method does not create
            // new pools.
            return;
        }

        //缓存池已耗尽，则新建
        if (BulletSoundDic[soundName].Count == 0)
        {
            //创建Other音效
            object o = LoadObjFromResourceFolder(soundName);
            //执行创建对象逻辑
            if (o != null)
            {
                //加载GameObject
                GameObject nobj = Instantiate(o as GameObject);
                // An empty pool means every copy is still playing; one more copy is made, so the
                // pool only grows when sounds overlap.
                Fabric.Component c = nobj.GetComponent<Fabric.Component>();
                if (c != null)
                {
                    nobj.SetActive(true);
                    nobj.GetComponent<EventListener>()._eventName = "Bullet" + (bulletEventIndex++);
                    //创建父子关系
                    nobj.transform.parent = transform;
                    nobj.transform.localPosition = Vector3.zero;
                    nobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    nobj.transform.localScale = Vector3.one;
                    c.Initialise(null, false);

                    //添加缓存池
                    if (BulletSoundDic.ContainsKey(soundName))
                    {
                        BulletSoundDic[soundName].Add(nobj);
                    }
                    else
                    {
                        //音效字典中不包括，创建键值对
                        List<GameObject> ls = new List<GameObject>();
                        ls.Add(nobj);
                        BulletSoundDic.Add(soundName, ls);
                    }
                }
            }
        }

        //从临时对象池中取出该对象
        GameObject sourceObj = BulletSoundDic[soundName][0];

        //如果不包含回收脚本，则添加
        if (sourceObj.GetComponent<SoundObjReBackCtrl>() == null)
        {
            // Same pool handling as PlayOther3DSound: take the first copy, attach the recycle
            // helper once, play it at curPos, then remove it from the list until
            // ReBackToBulletSoundDic returns it.
            sourceObj.AddComponent<SoundObjReBackCtrl>();
        }

        //设置炮弹爆炸音效的位置
        sourceObj.transform.position = curPos;
        //播放
        EventManager.Instance.PostEvent(sourceObj.GetComponent<EventListener>()._eventName);
        //矫正声音的位置
        sourceObj.transform.Find("AudioSource_1").localPosition = Vector3.zero;

        //检查是否超出最大播放时限，确保预播放的0.1秒不会因为场景变化而造成空指针异常
        sourceObj.GetComponent<SoundObjReBackCtrl>().RecycleSoundObj(soundName, SoundType.Bullet);

        //缓存池中将该对象剔除
        BulletSoundDic[soundName].RemoveAt(0);
    }

    /// <summary>
    /// 将子弹类型的对象回收至缓存池
    /// </summary>
    /// <param name="soundName"></param>
    /// <param name="curSourceObj"></param>
    public void ReBackToBulletSoundDic(string soundName, GameObject curSourceObj)
    {
        // The stop event is posted before the object re-enters the pool, so a reused copy never
        // continues its previous sound.
        if (BulletSoundDic.ContainsKey(soundName))
        {
            //动态关闭音效组件
            EventManager.Instance.PostEvent(curSourceObj.GetComponent<EventListener>()._eventName, EventAction.StopSound);
            //回收音效
            BulletSoundDic[soundName].Add(curSourceObj);
        }
    }

    #endregion 播放3D Bullet音效

    //播放3D Gun音效
    #region 播放3D Gun音效

    /// <summary>
    /// 预加载实例对象(包含2CD and GunID)
    /// 舰船加载后，播放开火
    /// </summary>
    /// <param name="gunID"></param>
    public void PreReload3DGunSourceObjs(int gunID)
    {
        // Each gun ID is preloaded once; later calls for a ship with the same gun return at once.
        if (GunSoundDic.ContainsKey(gunID))
        {
            return;
        }

        // tempDic maps the config m_Type, used as the sound type chosen by GetCurGunSoundType, to
        // that type's pool list for this gun.
        Dictionary<int, List<GameObject>> tempDic = new Dictionary<int, List<GameObject>>();
        List<WarsGunSoundCfg> gunSoundCfgs = CfgMgr.Instance.GetFromMultipleDic<WarsGunSoundCfg>(CfgType.WarsGunSound, gunID);
        if (gunSoundCfgs == null || gunSoundCfgs.Count == 0)
        {
            return;
        }

        if (gunSoundCfgs != null && gunSoundCfgs.Count > 0)
        {
            for (int index = 0; index < gunSoundCfgs.Count; index++)
            {
                // A row without a sound gets an empty pool, which Play3DGunSound skips.
                object o = gunSoundCfgs[index].Path.Equals(string.Empty) ? null : LoadObjFromResourceFolder(gunSoundCfgs[index].Path);
                // A row whose resource is missing still gets a key with an empty list, so
                // Play3DGunSound finds the type and later tries to load it on demand.
                if (o == null)
                {
                    tempDic.Add(gunSoundCfgs[index].m_Type, new List<GameObject>());
                    continue;
                }
                GameObject nobj = Instantiate(o as GameObject);
                Fabric.Component c = nobj.GetComponent<Fabric.Component>();
                if (c != null)
                {
                    nobj.SetActive(true);
                    // The name "gunID_type", for example "101_2", is passed to RecycleSoundObj in
                    // Play3DGunSound and parsed back by ReBackToGunSoundDic to find the pool.
                    nobj.name = (gunID + "_" + gunSoundCfgs[index].m_Type);
                    nobj.GetComponent<EventListener>()._eventName = "Gun" + (gunEventIndex++);
                    //创建父子关系
                    nobj.transform.parent = transform;
                    nobj.transform.localPosition = Vector3.zero;
                    nobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    nobj.transform.localScale = Vector3.one;
                    c.Initialise(null, false);
                }

                List<GameObject> temp = new List<GameObject>();
                temp.Add(nobj);
                tempDic.Add(gunSoundCfgs[index].m_Type, temp);
            }
        }
        // The gun ID is registered only after all of its rows are processed.
        GunSoundDic.Add(gunID, tempDic);
    }

    /// <summary>
    /// 播放3DGun音效
    /// </summary>
    /// <param name="Gun">开火的枪炮</param>
    /// <param name="pos">播放位置</param>
    /// <param name="dir">播放朝向</param>
    public void Play3DGunSound(Wars_LocalGunData Gun, Vector3 pos, Vector3 dir)
    {
        //音效不被打开时，直接返回掉
        if (PlayerPrefs.GetInt("SYRITRAAudio") != 1)
            return;

        //容错
        if (EventManager.Instance == null)
            return;

        if (SYRITRASceneManager.player == null)
        {
            return;
        }

        // Guns never preloaded through PreReload3DGunSourceObjs stay silent here.
        if (!GunSoundDic.ContainsKey(Gun.gunData.gunID))
        {
            return;
        }

        Dictionary<int, List<GameObject>> tempDic = GunSoundDic[Gun.gunData.gunID];

        // Type 0 means the firing ship is neither the player's own nor within any configured
        // distance band, so nothing is played.
        int gunType = GetCurGunSoundType(Gun);
        if (gunType == 0)
        {
            return;
        }

        // A gun's pool list is never null once preloaded: every row added a list, possibly empty.
        List<GameObject> tempList = tempDic[gunType];
        if (tempList == null)
        {
            return;
        }

        //首次播放，将预缓存的该音效先导入临时对象池后播放
        if (tempList.Count == 0)
        {
            // The empty pool is refilled by finding the first config row of this type and loading
            // its Path; if that path is empty or the load fails the shot is silent.
            List<WarsGunSoundCfg> gunSoundCfgs = CfgMgr.Instance.GetFromMultipleDic<WarsGunSoundCfg>(CfgType.WarsGunSound, Gun.gunData.gunID);
            string soundName = string.Empty;
            for (int index = 0; index < gunSoundCfgs.Count; index++)
            {
                if (gunSoundCfgs[index].m_Type == gunType)
                {
                    soundName = gunSoundCfgs[index].Path;
                    break;
                }
            }

            if (soundName.Equals(string.Empty))
            {
                return;
            }
            object o = LoadObjFromResourceFolder(soundName);
            if (o == null)
                return;
            GameObject nobj = Instantiate(o as GameObject);
            Fabric.Component c = nobj.GetComponent<Fabric.Component>();
            if (c != null)
            {
                nobj.SetActive(true);
                nobj.name = (Gun.gunData.gunID + "_" + gunType);
                nobj.GetComponent<EventListener>()._eventName = "Gun" + (gunEventIndex++);
                //创建父子关系
                nobj.transform.parent = transform;
                nobj.transform.localPosition = Vector3.zero;
                nobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                nobj.transform.localScale = Vector3.one;
                c.Initialise(null, false);
            }
            // The new copy is named "gunID_type" like the preloaded ones so that recycling can
            // find its pool.
            GunSoundDic[Gun.gunData.gunID][gunType].Add(nobj);
        }

        //从临时对象池中取出该对象
        GameObject sourceObj = GunSoundDic[Gun.gunData.gunID][gunType][0];

        //如果不包含回收脚本，则添加
        if (sourceObj.GetComponent<SoundObjReBackCtrl>() == null)
        {

            sourceObj.AddComponent<SoundObjReBackCtrl>();

        }

        //设置Gun音效的位置
        sourceObj.transform.position = pos;
        // The facing is applied as well as the position, so the sound object points along the
        // firing direction.
        sourceObj.transform.forward = dir;
        //播放
        EventManager.Instance.PostEvent(sourceObj.GetComponent<EventListener>()._eventName);
        //矫正声音的位置
        sourceObj.transform.Find("AudioSource_1").localPosition = Vector3.zero;

        //确保预播放的0.3秒不会因为场景变化而造成空指针异常
        sourceObj.GetComponent<SoundObjReBackCtrl>().RecycleSoundObj(sourceObj.name, SoundType.Gun);

        //缓存池中将该对象剔除
        GunSoundDic[Gun.gunData.gunID][gunType].RemoveAt(0);
    }

    /// <summary>
    /// 将枪炮类型的对象回收至缓存池
    /// </summary>
    /// <param name="soundName"></param>
    /// <param name="curSourceObj"></param>
    public void ReBackToGunSoundDic(string soundName, GameObject curSourceObj)
    {
        //查找目标是GunID + Type
        int index = soundName.IndexOf("_");
        // Splits the "gunID_type" name at the first underscore: "101_2" gives index 3, gunID 101
        // and type 2.
        int gunID = int.Parse(soundName.Substring(0, index));
        int gunType = int.Parse(soundName.Substring(index + 1, (soundName.Length - index - 1)));

        if (GunSoundDic.ContainsKey(gunID) && GunSoundDic[gunID].ContainsKey(gunType))
        {
            //回收音效
            GunSoundDic[gunID][gunType].Add(curSourceObj);
        }
    }

    /// <summary>
    /// 获取当前射击状态类型
    /// 基于当前玩家：1.自己，2.近身，3.中等距离，4.远距离
    /// 对应规则逻辑不能改变
    /// </summary>
    /// <param name="Gun"></param>
    /// <returns></returns>
    private int GetCurGunSoundType(Wars_LocalGunData Gun)
    {
        // Returns the sound type for a shot: 1 for the player's own ship, otherwise the m_Type of
        // the first config row whose distance band contains the scaled distance, or 0 if none
        // does.
        int type = 0;

        //如果为自己
        if(Gun.gunObject.shipValue.seatID.Equals(SYRITRASceneManager.player.seatID))
        {
            type = 1;
        }
        else
        {
            Vector2 offset = new Vector2(Gun.gunObject.shipValue.transform.position.x - SYRITRASceneManager.player.transform.position.x, Gun.gunObject.shipValue.transform.position.z - SYRITRASceneManager.player.transform.position.z);
            // The squared XZ distance is divided by Wars_Values.DistanceRate and compared with
            // squared band limits, which avoids a square root.
            float dis = (offset.x * offset.x + offset.y * offset.y) / Wars_Values.DistanceRate;

            List<WarsGunSoundCfg> gunSoundCfgs = CfgMgr.Instance.GetFromMultipleDic<WarsGunSoundCfg>(CfgType.WarsGunSound, Gun.gunData.gunID);
            for (int index = 0; index < gunSoundCfgs.Count; index++)
            {
                // For example a scaled value of 900 matches a row with MinDistance 20 and
                // MaxDistance 40, since 400 ≤ 900 ≤ 1600; both ends are inclusive, so where bands
                // share an edge the earlier row wins.
                if (dis >= (gunSoundCfgs[index].MinDistance * gunSoundCfgs[index].MinDistance)
                    && dis <= (gunSoundCfgs[index].MaxDistance * gunSoundCfgs[index].MaxDistance))
                {
                    type = gunSoundCfgs[index].m_Type;
                    break;
                }
            }
        }

        return type;
    }

    #endregion 播放3D Gun音效

    //播放2D Music|Audio音效区域
    #region 播放2D Music|Audio音效区域

    #region 通用

    /// <summary>
    /// 播放公共界面播放Audio音效
    /// </summary>
    /// <param name="soundName"></param>
    public void PlayAudioSound(string soundName)
    {
        //关闭audio
        int status = -1;
        // A missing key is treated as sound on and saved as 1, so the first interface sound on a
        // fresh install plays.
        if (!PlayerPrefs.HasKey("SYRITRAAudio"))
        {
            PlayerPrefs.SetInt("SYRITRAAudio", 1);
            PlayerPrefs.Save();
            status = 1;
        }
        else
            status = PlayerPrefs.GetInt("SYRITRAAudio");

        // Only 0 blocks interface sounds here, unlike the 3D methods, which play only when the
        // value is exactly 1.
        if (status == 0)
        {
            return;
        }

        Transform child = GetTargetAudioCom(soundName);
        if (child == null)
        {
            return;
        }

        AudioClip clip = null;
        // The loaded clip is cached even when the load returns null, so a missing resource is not
        // reloaded but also never plays.
        if (!AudioClipDic.ContainsKey(soundName))
        {
            AudioClip tempClip = LoadObjFromResourceFolder(soundName) as AudioClip;
            AudioClipDic.Add(soundName, tempClip);
        }
        // The clip is set on the AudioParent child whose name equals soundName, and the Fabric
        // event posted uses that same name, so child name and event name must match.
        AudioClipDic.TryGetValue(soundName, out clip);
        if (clip == null)
        {
            return;
        }
        child.GetComponent<AudioComponent>().AudioClip = clip;
        child.GetComponent<AudioComponent>().SetVolume(1.0f);

        EventManager.Instance.PostEvent(soundName, EventAction.PlaySound);
    }

    /// <summary>
    /// 获取公共界面中对应的2D Audio Com
    /// </summary>
    /// <param name="soundName"></param>
    /// <returns></returns>
    private Transform GetTargetAudioCom(string soundName)
    {
        Transform targetCom = null;
        // Linear search over the direct children of AudioParent by exact GameObject name; returns
        // null when no child has that name.
        foreach (Transform child in AudioParent.transform)
        {
            if (child.gameObject.name.Equals(soundName))
            {
                targetCom = child;
                break;
            }
        }
        return targetCom;
    }

    /// <summary>
    /// 停止公共界面clip音效播放
    /// </summary>
    /// <param name="soundName"></param>
    public void StopAudioSound(string soundName)
    {
        // Posts a stop on the event with this name, whether or not it is playing.
        EventManager.Instance.PostEvent(soundName, EventAction.StopSound);
    }

    /// <summary>
    /// Reports false when no child of AudioParent has this name, as well as when its AudioComponent
    /// is not playing.
    /// </summary>
    public bool GetAudioSoundStatus(string soundName)
    {
        bool isPlaying = false;
        Transform child = GetTargetAudioCom(soundName);
        if (child != null)
        {
            AudioComponent ac = child.GetComponent<AudioComponent>();
            isPlaying = ac.IsPlaying();
        }
        return isPlaying;
    }

    #endregion 通用

    #region Music音效区域

    /// <summary>
    /// 播放对应的场景音效
    /// </summary>
    /// <param name="name"></param>
    public void PlayMusicSound2(string name)
    {
        // The target is the direct child of MusicCom whose name matches, for example "main01"; an
        // unknown name leaves the current music unchanged.
        Transform targetCom = null;
        foreach (Transform child in MusicCom.transform)
        {
            if (child.gameObject.name.Equals(name))
            {
                targetCom = child;
                break;
            }
        }
        if (targetCom == null)
        {
            return;
        }

        //同一背景音乐正在播放时，仍重播问题
        Fabric.Component curCom = targetCom.GetComponent<Fabric.Component>();
        // Skipping a target that is already playing stops a repeated request from restarting the
        // same track.
        if(curCom != null && curCom.IsPlaying())
        {
            return;
        }

        LoadMusicClips(targetCom);
        int status = -1;
        if (!PlayerPrefs.HasKey("SYRITRAMusic"))
        {
            PlayerPrefs.SetInt("SYRITRAMusic", 1);
            PlayerPrefs.Save();
            status = 1;
        }
        else
            status = PlayerPrefs.GetInt("SYRITRAMusic");

        float volumeValue = status == 1 ? 1.0f : 0f;
        // isPlaying records whether the shared "Music" event has been started; the first call sets
        // the switch and starts it, later calls only change the switch, and StopBgm clears the
        // flag.
        if (!isPlaying)
        {
            EventManager.Instance.PostEvent("Music", EventAction.SetSwitch, name);
            EventManager.Instance.PostEvent("Music", EventAction.PlaySound, name);
            isPlaying = true;
        }
        else
        {
            // Changing only the switch lets Fabric move the already playing "Music" event to the
            // child selected by name.
            EventManager.Instance.PostEvent("Music", EventAction.SetSwitch, name);
        }

        // Volume is applied after the switch so that a disabled music setting mutes the new track
        // at once; any stored value other than 1 gives volume 0.
        MusicCom.GetComponent<SwitchComponent>().SetVolume(volumeValue);
    }

    /// <summary>
    /// 初始化场景音效clip
    /// </summary>
    /// <param name="child"></param>
    private void LoadMusicClips(Transform child)
    {
        // The child's name picks the clip list; names not listed here keep whatever clips the
        // child already has.
        switch (child.gameObject.name)
        {
            case "login":
                InitAudioOrRandComClip(child, loginClips);
                break;
            case "main01":
                InitAudioOrRandComClip(child, main01Clips);
                break;
            case "main02":
                InitAudioOrRandComClip(child, main02Clips);
                break;
            case "main03":
                InitAudioOrRandComClip(child, main03Clips);
                break;
            case "wait":
                InitAudioOrRandComClip(child, waitClips);
                break;
            case "start":
                InitAudioOrRandComClip(child, startClips);
                break;
            case "combattle":
                InitAudioOrRandComClip(child, commonBattleClips);
                break;
            case "heavybattle":
                InitAudioOrRandComClip(child, heightBattleClips);
                break;
            case "willwin":
                InitAudioOrRandComClip(child, willWinClips);
                break;
            case "TutorialBgm":
                InitAudioOrRandComClip(child, tutorialClips);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 初始化场景音效各个clip
    /// </summary>
    /// <param name="child"></param>
    /// <param name="clips"></param>
    private void InitAudioOrRandComClip(Transform child, List<string> clips)
    {
        // With one clip the child itself holds the AudioComponent; with several clips its children
        // receive them in order, the first child clips[0], the second clips[1] and so on.
        if (clips.Count == 1)
        {
            AudioComponent com = child.GetComponent<AudioComponent>();
            AudioClip clip = null;
            if (!MusicClipDic.TryGetValue(clips[0], out clip))
            {
                AudioClip tempClip = LoadObjFromResourceFolder(clips[0]) as AudioClip;
                MusicClipDic.Add(clips[0], tempClip);
                clip = MusicClipDic[clips[0]];
            }
            if (com != null && clip != null)
            {
                com.AudioClip = clip;
            }
        }
        else if (clips.Count > 1)
        {
            // index advances once per child, so child order under the music node must follow the
            // order of the clip list.
            int index = 0;
            foreach (Transform obj in child)
            {
                AudioComponent com = obj.GetComponent<AudioComponent>();
                AudioClip clip = null;
                // TryGetValue succeeds for a cached null as well, so a clip that failed to load
                // once is not loaded again and the component keeps its previous clip.
                if (!MusicClipDic.TryGetValue(clips[index], out clip))
                {
                    AudioClip tempClip = LoadObjFromResourceFolder(clips[index]) as AudioClip;
                    MusicClipDic.Add(clips[index], tempClip);
                    clip = MusicClipDic[clips[index]];
                }

                if (com != null && clip != null)
                {
                    com.AudioClip = clip;
                }
                index++;
            }
        }
    }

    /// <summary>
    /// 背景音乐开关事件
    /// </summary>
    /// <param name="state"></param>
    private void OnMusicSwitchChange(int state)
    {
        // Unity's overloaded == makes this true for a destroyed component, and an inactive manager
        // also ignores the switch.
        if (this == null || !this.gameObject.activeSelf)
            return;
        float volumeValue = state == 1 ? 1.0f : 0f;
        MusicCom.GetComponent<SwitchComponent>().SetVolume(volumeValue);
    }

    #endregion Music音效区域

    #region Audio音效区域

    /// <summary>
    /// Applies the sound-effect switch to every AudioComponent under AudioParent and to the
    /// AudioSource of each bound plane loop; state 1 gives volume 1 and anything else 0.
    /// </summary>
    private void _onAudioSwitchChange(int state)
    {
        if (this == null || !this.gameObject.activeSelf)
            return;
        //GB音效开关
        float volumeValue = state == 1 ? 1.0f : 0f;
        //调整音量（音效播放时，不会实时update volume值）
        foreach (Transform child in AudioParent.transform)
        {
            AudioComponent com = child.GetComponent<AudioComponent>();
            if (com != null)
            {
                com.SetVolume(volumeValue);
            }
        }

        //循环播放音效联动调整
        if (PlaneSoundDic == null || PlaneSoundDic.Count == 0)
        {
            return;
        }

        //容错：防止对字典并发修改
        List<int> curSeatIDs = new List<int>(PlaneSoundDic.Keys);
        // Plane loops are set directly on their child AudioSource because they keep playing and
        // would otherwise keep their old volume.
        foreach (int seatID in curSeatIDs)
        {
            AudioSource curAudioSource = PlaneSoundDic[seatID].GetComponentInChildren<AudioSource>();
            if (curAudioSource != null)
            {
                curAudioSource.volume = volumeValue;
            }
        }
    }

    #endregion Audio音效区域

    /// <summary>
    /// 设置教学界面音效开关
    /// </summary>
    /// <param name="SFX"></param>
    public void SwitchTutoalAudio(GameObject SFX)
    {
        // A stored value other than 0 or 1 leaves the object's active state as it was.
        if (PlayerPrefs.GetInt("SYRITRAAudio") == 1)
        {
            SFX.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("SYRITRAAudio") == 0)
        {
            SFX.SetActive(false);
        }
    }

    #endregion 播放2D Music|Audio音效区域

    //清空所有对象池
    #region 清空3个对象池

    /// <summary>
    /// 清空2D声音对象池
    /// </summary>
    private void Clear2DSourceObjs()
    {
        // Only the clip references and the 2D cache are cleared; music clips in MusicClipDic stay
        // cached.
        foreach (Transform child in AudioParent.transform)
        {
            child.GetComponent<AudioComponent>().AudioClip = null;
        }
        AudioClipDic.Clear();
    }

    /// <summary>
    /// 清空3D声音对象池
    /// </summary>
    private void Clear3DSourceObjs()
    {
        // Destroys only objects that are currently in a pool list or bound in PlaneSoundDic; a
        // copy taken out to play at that moment is in neither and is not destroyed here.
        foreach (Dictionary<int, List<GameObject>> tempDic in GunSoundDic.Values)
        {
            foreach (List<GameObject> tempList in tempDic.Values)
            {
                for (int index = 0; index < tempList.Count; index++)
                {
                    DestroyImmediate(tempList[index]);
                }
            }
        }
        GunSoundDic.Clear();

        foreach (List<GameObject> tempList in BulletSoundDic.Values)
        {
            for (int index = 0; index < tempList.Count; index++)
            {
                DestroyImmediate(tempList[index]);
            }
        }
        BulletSoundDic.Clear();

        foreach (List<GameObject> tempList in otherSoundDic.Values)
        {
            for (int index = 0; index < tempList.Count; index++)
            {
                DestroyImmediate(tempList[index]);
            }
        }
        otherSoundDic.Clear();

        // Bound plane loops are destroyed together with the idle ones, so the next Update rebuilds
        // loops from scratch for planes still nearby.
        foreach (GameObject obj in PlaneSoundDic.Values)
        {
            DestroyImmediate(obj);
        }
        PlaneSoundDic.Clear();
        //容错
        for (int index = 0; index < PlaneSoundList.Count; index++)
        {
            DestroyImmediate(PlaneSoundList[index]);
        }
        PlaneSoundList.Clear();
    }

    /// <summary>
    /// 场景切换
    /// </summary>
    private void _onChangeScene()
    {
    }

    /// <summary>
    /// 清空声音对象池
    /// </summary>
    public void ClearAllSourceObjs()
    {
        // Both the 2D clip cache and the 3D pools are emptied; gun sounds then need
        // PreReload3DGunSourceObjs and shell sounds PreReload3DBulletSourceObjs again before they
        // can play.
        Clear2DSourceObjs();
        Clear3DSourceObjs();
    }

    #endregion 清空3个对象池

    #region 外部封装功能调用

    /// <summary>
    /// 背景音乐停止播放
    /// </summary>
    public void StopBgm()
    {
        // Clearing isPlaying makes the next PlayMusicSound2 post PlaySound again instead of only
        // switching.
        EventManager.Instance.PostEvent("Music", EventAction.StopSound);
        isPlaying = false;
    }

    /// <summary>
    /// 获取音效clip的长度
    /// </summary>
    /// <param name="soundName"></param>
    public float GetSoundLength(string soundName)
    {
        // Reads the clip length from the AudioParent child with this name, giving 0 when that
        // child has no AudioComponent.
        float length = 0;
        Transform child = GetTargetAudioCom(soundName);
        AudioComponent ac = child.GetComponent<AudioComponent>();
        if (ac != null)
        {
            length = ac.AudioClip.length;
        }
        return length;
    }

    #endregion 外部封装功能调用
}
