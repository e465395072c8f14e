// Stand-in for the iTween animation plug-in, which can't be had here: no tween runs, and each
// object is left in its tween's end state, where the caller has already put it.
using UnityEngine;

public static class iTween
{
    public enum EaseType { easeOutExpo }

    public static class Defaults
    {
        public static EaseType easeType;
    }

    public static void MoveFrom(GameObject target, Vector3 from, float time)
    {
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
    }
}
