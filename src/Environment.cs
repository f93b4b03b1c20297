/*
 * Declares an empty component with no behaviour of its own.
 */
using UnityEngine;
using branoren;

namespace doodleRope{
  public class Environment : MonoBehaviour {

  }
}
