/*
 * Acts as a plain platform that is always harmless once enabled.
 */
using UnityEngine;

namespace doodleRope
{
public class PlatformGrassController : PlatformController
{
		public override void OnEnable()
		{
			base.OnEnable();
		
			isHarmless = true;
		}
}
}
