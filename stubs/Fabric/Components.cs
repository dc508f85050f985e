// Replacement for the Fabric audio middleware (third-party, not served by any registry): the sound components (group, audio clip, switch); written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    // A plain component groups the Fabric components on its child objects: it plays, stops and
    // sets the volume of all of them, and of an AudioSource with a clip on its own object.
    public class Component : MonoBehaviour
    {
        [SerializeField]
        private float _volume = 1f;

        protected float Volume
        {
            get { return _volume; }
        }

        public virtual void Initialise(Component parent, bool isInstance)
        {
            foreach (EventListener listener in GetComponents<EventListener>())
            {
                listener.Register();
            }
            foreach (Component child in Children())
            {
                child.Initialise(this, isInstance);
            }
        }

        public virtual bool IsPlaying()
        {
            AudioSource source = GetComponent<AudioSource>();
            if (source != null && source.isPlaying)
            {
                return true;
            }
            foreach (Component child in Children())
            {
                if (child.IsPlaying())
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void SetVolume(float volume)
        {
            _volume = volume;
            AudioSource source = GetComponent<AudioSource>();
            if (source != null)
            {
                source.volume = volume;
            }
            foreach (Component child in Children())
            {
                child.SetVolume(volume);
            }
        }

        internal virtual bool Apply(EventAction action, object parameter)
        {
            switch (action)
            {
                case EventAction.PlaySound:
                    Play();
                    return true;
                case EventAction.StopSound:
                    Stop();
                    return true;
                default:
                    return false;
            }
        }

        internal virtual void Play()
        {
            AudioSource source = GetComponent<AudioSource>();
            if (source != null && source.clip != null)
            {
                source.volume = _volume;
                source.Play();
            }
            foreach (Component child in Children())
            {
                child.Play();
            }
        }

        internal virtual void Stop()
        {
            AudioSource source = GetComponent<AudioSource>();
            if (source != null)
            {
                source.Stop();
            }
            foreach (Component child in Children())
            {
                child.Stop();
            }
        }

        // The first Fabric component on each direct child object, in child order.
        protected List<Component> Children()
        {
            List<Component> children = new List<Component>();
            foreach (Transform child in transform)
            {
                Component component = child.GetComponent<Component>();
                if (component != null)
                {
                    children.Add(component);
                }
            }
            return children;
        }
    }

    // Plays its clip through the AudioSource on its object, adding one when there is none.
    public class AudioComponent : Component
    {
        [SerializeField]
        private AudioClip _audioClip;

        public AudioClip AudioClip
        {
            get { return _audioClip; }
            set { _audioClip = value; }
        }

        internal override void Play()
        {
            if (_audioClip == null)
            {
                return;
            }
            AudioSource source = GetComponent<AudioSource>();
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            source.clip = _audioClip;
            source.volume = Volume;
            source.Play();
        }
    }

    // Plays one child at a time: the one whose object name was last chosen with SetSwitch.
    public class SwitchComponent : Component
    {
        private Component _selected;

        internal override bool Apply(EventAction action, object parameter)
        {
            if (action == EventAction.SetSwitch)
            {
                return Switch(parameter as string);
            }
            return base.Apply(action, parameter);
        }

        internal override void Play()
        {
            foreach (Component child in Children())
            {
                if (child != _selected)
                {
                    child.Stop();
                }
            }
            if (_selected != null)
            {
                _selected.Play();
            }
        }

        private bool Switch(string childName)
        {
            Component next = Children().Find(c => c.gameObject.name == childName);
            if (next == null)
            {
                return false;
            }
            bool playing = IsPlaying();
            _selected = next;
            if (playing && !next.IsPlaying())
            {
                Play();
            }
            return true;
        }
    }
}
