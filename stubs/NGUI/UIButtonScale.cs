// Replacement for NGUI: UIButtonScale (scales a button while hovered/pressed; only enabled is used, nothing is drawn).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
