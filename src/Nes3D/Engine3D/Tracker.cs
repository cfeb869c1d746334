using System;
using System.Collections.Generic;
using UnityEngine;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// Follows one shape from frame to frame: in each new frame the nearest shape of a pattern met
    /// while tracking (or any trackable one, when the start was trackable), else the nearest shape
    /// within MaxJump pixels. The editor's tracker (passive false) stores a form it meets that no
    /// pattern holds as a new trackable pattern; a passive one (the camera's) only follows, and
    /// when not started picks up a trackable pattern's shape by itself.
    /// </summary>
    public class Tracker
    {
        const float MaxJump = 32;

        readonly bool passive;
        readonly HashSet<Pattern> family = new HashSet<Pattern>();
        bool followTrackable;
        Vector2 center;
        bool bg;

        public bool Running { get; private set; }
        public event Action<Pattern> onNewPatternTracked;

        public Tracker(bool passive)
        {
            this.passive = passive;
        }

        public void Start(Shape s)
        {
            if (s == null || s.tiles.Count == 0)
                throw new ArgumentException("No shape to track.");
            family.Clear();
            var p = s.shape3D.Stored;
            if (p != null) family.Add(p);
            followTrackable = p != null && p.trackable;
            center = s.Center;
            bg = s.bg;
            Running = true;
        }

        public void Stop()
        {
            Running = false;
            family.Clear();
        }

        /// <summary>The tracked shape in frame f, or null when it is not there.</summary>
        public Shape Track(Frame f)
        {
            if (f == null) return null;
            if (!Running)
            {
                var t = passive ? f.shapes.Find(s => s.shape3D.Stored?.trackable == true) : null;
                if (t != null) Start(t);
                return t;
            }
            Shape best = null;
            bool bestRel = false;
            float bestD = 0;
            foreach (var s in f.shapes)
            {
                if (s.bg != bg) continue;
                var p = s.shape3D.Stored;
                bool rel = p != null && (family.Contains(p) || followTrackable && p.trackable);
                float d = (s.Center - center).sqrMagnitude;
                if (!rel && d > MaxJump * MaxJump) continue;
                if (best == null || rel && !bestRel || rel == bestRel && d < bestD)
                {
                    best = s; bestD = d; bestRel = rel;
                }
            }
            if (best == null) return null;
            center = best.Center;
            var bp = best.shape3D.Stored;
            if (bp == null && !passive)
            {
                bp = best.CreateAndBindNewPattern(adapt: false, trackable: true);
                followTrackable = true;
                family.Add(bp);
                onNewPatternTracked?.Invoke(bp);
            }
            else if (bp != null)
                family.Add(bp);
            return best;
        }
    }
}
