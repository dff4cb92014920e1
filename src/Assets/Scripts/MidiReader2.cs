/*
 * Declares an empty class in the Assets.Scripts namespace, with no members.
 */
using UnityEngine;

namespace Assets.Scripts {
    class MidiReader2
    {
                      
    }
}
