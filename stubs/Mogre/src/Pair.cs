// Stand-in for the Mogre renderer (not the real library): a mutable pair of values, a value type.
using System;
namespace Mogre
{
    [Serializable]
    public partial struct Pair<TFirst, TSecond>
    {
        public TFirst first;
        public TSecond second;
        public Pair(TFirst first, TSecond second) { this.first = first; this.second = second; }
        public override bool Equals(object o)
        {
            return o is Pair<TFirst, TSecond> p && Equals(first, p.first) && Equals(second, p.second);
        }
        public static bool operator ==(Pair<TFirst, TSecond> a, Pair<TFirst, TSecond> b) { return a.Equals(b); }
        public static bool operator !=(Pair<TFirst, TSecond> a, Pair<TFirst, TSecond> b) { return !a.Equals(b); }
        public override int GetHashCode() { return (first == null ? 0 : first.GetHashCode()) ^ (second == null ? 0 : second.GetHashCode() * 31); }
        public override string ToString() { return "(" + first + ", " + second + ")"; }
    }
}
