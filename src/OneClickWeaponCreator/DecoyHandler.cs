/*
 * Finds the position of a working decoy whose influence covers a given point, by scanning the
 * decoy list shared by GenericDecoy; other code reaches it through the static Singleton set in
 * Start.
 */
using UnityEngine;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class DecoyHandler : MonoBehaviour
    {
        public static DecoyHandler Singleton = null;
        public bool allowDecoyThrowing;

        void Start()
        {
            Singleton = this;
        }

        /// <summary>
        /// Returns the position of the last working decoy, in list order, that is closer to
        /// tPosition than its Influence; if none is, returns BasicDefines.TOO_FAR_POSITION.
        /// </summary>
        public Vector3 GetNearDecoyPosition(Vector3 tPosition)
        {
            Vector3 result = BasicDefines.TOO_FAR_POSITION;

            for (int i = 0; i < GenericDecoy.decoyList.Count; i++)
            {
                if (GenericDecoy.decoyList[i].GetIsWorking())
                {
                    if (Vector3.Distance(tPosition, GenericDecoy.decoyList[i].transform.position) < GenericDecoy.decoyList[i].Influence)
                    {
                        result = GenericDecoy.decoyList[i].transform.position;
                    }
                }
            }
            return result;
        }

    }
}
