/*
 * Compares MeteRef values by Id for collections and LINQ set operations; two non-null refs with
 * the same Id are equal, and any pair involving null, even two nulls, is unequal.
 */
using FenroRen.Template.Model;
using System.Collections.Generic;

namespace FenroRen.Template.Extend
{

    /// <summary>
    /// MeteEqualityComparer comparer
    /// </summary>
    public class MeteEqualityComparer : IEqualityComparer<MeteRef>
    {
        public bool Equals(MeteRef x, MeteRef y)
        {
            if (x != null && y != null)
            {
                if (x.Id == y.Id)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetHashCode(MeteRef obj)
        {
            return obj.GetHashCode();
        }
    }
}
