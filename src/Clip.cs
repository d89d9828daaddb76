/*
 * A clip occupies Start to End on the scale of its nearest enclosing Clip's ChildLength. AnimateTo
 * takes a position given as a fraction of that scale, rescales it to a fraction of this clip's
 * Length and hands it to the base container, or clears the children when the position falls
 * outside.
 */
using System;
using System.Xml.Serialization;

namespace ALBELOR.AV.Animation
{
    public class Clip : Container
    {
        int _Length ;

        public int ChildLength;
        public int Start;
        public override string ToString()
        {
            return GetType().Name + " " + Start.ToString() + "-" + End.ToString() + "/" + ParentClipLength.ToString();
        }

        public int Length
        {
            get
            {
                return _Length;
            }

            set
            {
                // The first Length assigned while ChildLength is still 0 also seeds ChildLength,
                // and later assignments leave it unchanged.
                if (ChildLength == 0) ChildLength = value;
                _Length = value;
            }
        }
        public int End { get { return this.Start + this.Length; } }

        /// <summary>
        /// The ChildLength of the nearest Clip above this one, which Start and End are measured
        /// against; 0 when there is none.
        /// </summary>
        public int ParentClipLength
        {
            get
            {
                for (Element e = Parent; e != null; e = e.Parent)
                    if (e is Clip clip) return clip.ChildLength;
                return 0;
            }
        }

        public override bool Equals(object obj)
        {
            
            var c = obj as Clip;
            if (c == null)
                return false;
            else if (c.Start != Start || c.Length != Length)
                return false;
            else
                return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal override void AnimateTo(float pos)
        {
            //check pos is in my clip, otherwise, clear children
            var l = ParentClipLength;
            // Without an enclosing Clip, the clip's own Length is the scale.
            if (l == 0) l = Length;
            var s = (float)Start / l;
            var e = (float)this.End / l;

            if (pos < s || pos > e)
            {
                this.Children.Clear();
            }
            else
            {
                // With scale 100, Start 20 and Length 40, s is 0.2, so pos 0.4 becomes (0.2 × 100)
                // / 40 = 0.5.
                var clipPos = ((pos - s) * l) / this.Length;
                base.AnimateTo(clipPos);
            }
            
        }
    }
}
