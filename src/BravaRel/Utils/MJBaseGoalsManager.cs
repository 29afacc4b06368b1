namespace BravaRel.Utils
{
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>
	/// A tier of goals: arrAllGoals holds the instance's MJGoalItem fields in declaration order,
	/// each linked back to this tier.
	/// </summary>
	public class MJBaseGoalsManager<T>
	{
		public int levelID = 1;
		public List<MJGoalItem> arrAllGoals = new List<MJGoalItem>();

		public MJBaseGoalsManager()
		{
			List<FieldInfo> lFields = new List<FieldInfo>( GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) );
			lFields.Sort( ( a, b ) => a.MetadataToken.CompareTo( b.MetadataToken ) );

			foreach( FieldInfo lField in lFields )
			{
				if( lField.FieldType != typeof(MJGoalItem) )	continue;
				MJGoalItem lGoal = (MJGoalItem)lField.GetValue( this );
				lGoal.manager = this;
				arrAllGoals.Add( lGoal );
			}
		}

		/// <summary>
		/// True when every goal the tier offers (its first Missions.MISSIONS_PER_LEVEL) is completed.
		/// </summary>
		public bool bIsCompleted
		{
			get
			{
				for( int g = 0; g < Missions.MISSIONS_PER_LEVEL; g++ )
				{
					if( !arrAllGoals[g].bIsCompleted )	return false;
				}
				return true;
			}
		}
	}
}
