/*
 * Plays Timeline assets by name and reuses their PlayableDirectors. Play takes a pooled director
 * for that name, or loads the asset through AssetsManager and builds a new one. The name's
 * ITimeline script then binds the arguments, and one-shot start and stop handlers are attached. On
 * stop, the director is deactivated and returned to a pool keyed by its GameObject name, which
 * GetTimeline sets to the timeline name. A name must first be registered in SetMap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class TimelineManager : TMonoSingleton<TimelineManager>
{
    /// <summary>
    /// Binds ob to the first output track whose stream name equals trackName; if no track matches,
    /// the director is left unchanged.
    /// </summary>
    public static void SetBinding(PlayableDirector playable, string trackName, UnityEngine.Object ob)
    {
        foreach (var bindings in playable.playableAsset.outputs)
        {
            if (trackName == bindings.streamName)
            {
                playable.SetGenericBinding(bindings.sourceObject, ob);
                break;
            }
        }
    }

    #region //¶¯»­»º´æ

    private Dictionary<string, ITimeline> m_TimelineMap = new Dictionary<string, ITimeline>();
    private Dictionary<string, List<PlayableDirector>> m_TimelineCache = new Dictionary<string, List<PlayableDirector>>();

    private List<PlayableDirector> m_playingTimeline = new List<PlayableDirector>();

    #endregion //¶¯»­»º´æ


    #region System Method

    protected override void Awake()
    {
        base.Awake();
        SetMap();
    }

    #endregion

    #region API
    public void Init()
    {

    } 

    public void Play(string name, Action<PlayableDirector> onStart, Action<PlayableDirector> onStop, params object[] args)
    {
        // The dictionary indexer throws for a name that SetMap did not register.
        ITimeline _script = m_TimelineMap[name];
        List<PlayableDirector> timelineCache = null;
        PlayableDirector target = null;

        var callback = new Action(() =>
        {
            // A failed asset load leaves target null, so nothing is bound or played and neither
            // callback fires.
            if (target == null)
            {
                return;
            }

            _script?.Set(target, args);

            Action<PlayableDirector> t_onStart = null;
            // Each handler is declared before it is assigned so it can unsubscribe itself, which
            // keeps a reused director from piling up handlers across plays.
            t_onStart = (p) =>
            {
                onStart?.Invoke(p);
                target.played -= t_onStart;
            };

            Action<PlayableDirector> t_onStop = null;
            t_onStop = (p) =>
            {
                onStop?.Invoke(p);
                target.stopped -= t_onStop;
                Recycle(target);
            };

            target.played += t_onStart;
            target.stopped += t_onStop;
            m_playingTimeline.Add(target);
            target.Play();
        });

        //ÓÐ»º´æ
        if (m_TimelineCache.TryGetValue(name, out timelineCache))
        {
            // A cached director is taken from index 0 and removed from the list until it is recycled.
            if (timelineCache.Count > 0)
            {
                target = timelineCache[0];
                timelineCache.RemoveAt(0);
                target.gameObject.SetActive(true);
                callback();

                return;
            }
        }

        //Í¬²½
        GetTimeline(name, director =>
        {
            target = director;
            if (target != null)
            {
                // Only newly created directors get the script's update mode; pooled directors keep
                // the mode they already had.
                target.timeUpdateMode = _script.UpdateMode;
            }
            callback();
        });
    }

    /// <summary>
    /// Destroys only pooled directors; directors that are playing are not in the cache, so they
    /// survive.
    /// </summary>
    public void ClearCache()
    {
        foreach (var childCache in m_TimelineCache.Values)
        {
            foreach (var director in childCache)
            {
                Destroy(director.gameObject);
            }
            childCache.Clear();
        }
        m_TimelineCache.Clear();
    }

    public void StopAll()
    {
        foreach (var element in m_playingTimeline)
        {
            element.Stop();
        }
        m_playingTimeline.Clear();
    }

    #endregion

    #region Implement

    private void SetMap()
    {
        m_TimelineMap.Clear();
        m_TimelineMap.Add("Timeline_TreemanShow", new TreemanShow());
    }

    private void GetTimeline(string name, Action<PlayableDirector> callback)
    {
        GetTimelineAsset(name, asset =>
        {
            if (asset == null)
            {
                callback?.Invoke(null);
            }
            else
            {
                // The GameObject takes the timeline name, which Recycle later uses as its pool
                // key.
                var director = new GameObject(name).AddComponent<PlayableDirector>();
                director.transform.SetParent(transform);
                director.playableAsset = asset;

                callback?.Invoke(director);
            }
        });
    }

    private void GetTimelineAsset(string name, Action<PlayableAsset> callback)
    {
        TSingleton<AssetsManager>.Instance.LoadAssetAsync<PlayableAsset>(name, callback);
    }

    private void Recycle(PlayableDirector director)
    {
        director.gameObject.SetActive(false);
        if (!m_TimelineCache.TryGetValue(director.gameObject.name, out var cache))
        {
            var list = new List<PlayableDirector>();
            list.Add(director);
            m_TimelineCache.Add(director.gameObject.name, list);
        }
        else
        {
            cache.Add(director);
        }
    }
    #endregion
}
