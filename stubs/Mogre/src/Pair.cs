// Stand-in for the Mogre renderer (not the real library): a mutable pair of values.
using System;
namespace Mogre
{
    [Serializable]
    public partial class Pair<TFirst, TSecond>
    {
        public TFirst first;
        public TSecond second;
        public Pair() { }
        public Pair(TFirst first, TSecond second) { this.first = first; this.second = second; }
        public override bool Equals(object o)
        {
            var p = o as Pair<TFirst, TSecond>;
            return p != null && Equals(first, p.first) && Equals(second, p.second);
        }
        public override int GetHashCode() { return (first == null ? 0 : first.GetHashCode()) ^ (second == null ? 0 : second.GetHashCode() * 31); }
        public override string ToString() { return "(" + first + ", " + second + ")"; }
    }
}
