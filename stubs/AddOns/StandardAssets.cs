// Stand-ins for the Standard Assets third-person character behaviours and for the DOTween and
// Curved World add-ons, of which the game only names the namespaces.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class AICharacterControl : MonoBehaviour { }
    public class ThirdPersonCharacter : MonoBehaviour { }
    public class ThirdPersonUserControl : MonoBehaviour { }
}

namespace DG.Tweening
{
    // Placeholder: a namespace without a type cannot be named in a using directive.
    internal static class Placeholder { }
}

namespace VacuumShaders.CurvedWorld
{
    // Placeholder: a namespace without a type cannot be named in a using directive.
    internal static class Placeholder { }
}
