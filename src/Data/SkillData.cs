/*
 * Plain record of a skill's text, star fields, target, two buffs with icons, and the resource
 * names for its effects.
 */
namespace Data
{
	public class SkillData
	{
		public string name;
		public string explaine;
		public int skillStar;
		public int isSkillStar;
		public string skillAction;
		public int target;
		public int buff1;
		public int buff2;
		public string buffIcon1;
		public string buffIcon2;
		public string buffEffect;
		public string attackResource;
		public string flyResource;
		public string hitResource;
		public string fullResource;
		public string sceneResource;
	}
}
