/*
 * Declares an empty MonoBehaviour component with no fields or behavior.
 */
using UnityEngine;

namespace ZALTANO{
    public class ZALTANONavigation : MonoBehaviour {
    }
}
