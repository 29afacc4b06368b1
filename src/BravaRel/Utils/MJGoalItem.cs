namespace BravaRel.Utils
{
	using System.Reflection;
	using System.Text.RegularExpressions;

	/// <summary>
	/// One goal: a count toward iGoalAmount. While buffering (a game in play), reaching the goal is
	/// only a buffered completion; EndBuffer turns it into a completion. Once the goal is reached the
	/// count stands still, so the saved amount keeps it reached.
	/// </summary>
	public class MJGoalItem
	{
		public delegate void GoalHandler( MJGoalItem pGoal );
		/// <summary>
		/// Raised on each completion and each buffered completion (Missions listens).
		/// </summary>
		public static event GoalHandler OnGoalEvent;

		public int iGoalAmount;
		public bool autoFlush;
		public int _iCurrentAmount;
		public bool _bIsBuffering;
		/// <summary>
		/// The amount when the buffer started: what a rollback goes back to.
		/// </summary>
		public int iBufferedAmount;
		/// <summary>
		/// The tier holding this goal (set by MJBaseGoalsManager); its int fields fill the
		/// description's {fieldName} marks.
		/// </summary>
		public object manager;

		protected string _sDescription;
		protected bool _bIsCompleted;

		public MJGoalItem( int pGoalAmount, string pDescription, bool pAutoFlush )
		{
			iGoalAmount		= pGoalAmount;
			_sDescription	= pDescription;
			autoFlush		= pAutoFlush;
		}

		/// <summary>
		/// {0} is the goal amount, [s] a plural "s" when the amount is not 1, {fieldName} the value
		/// of that int field of the tier, shown as a monster name when the field names a Type.
		/// </summary>
		public string sDescription
		{
			get
			{
				string lText = _sDescription.Replace( "{0}", iGoalAmount.ToString() ).Replace( "[s]", iGoalAmount != 1 ? "s" : "" );
				return Regex.Replace( lText, @"\{(\w+)\}", FieldText );
			}
		}

		private string FieldText( Match pMatch )
		{
			FieldInfo lField = manager.GetType().GetField( pMatch.Groups[1].Value );
			int lValue = (int)lField.GetValue( manager );
			if( !lField.Name.EndsWith( "Type" ) )	return lValue.ToString();

			string lName = ((Cube.Type)lValue).ToString();
			return lName.Substring( 0, 1 ) + lName.Substring( 1 ).ToLower();
		}

		public int iCurrentAmount
		{
			get { return _iCurrentAmount; }
			set
			{
				if( bIsCompleted || bIsBufferedCompleted )	return;

				_iCurrentAmount = value;
				if( _iCurrentAmount < iGoalAmount )	return;

				if( !_bIsBuffering )	_bIsCompleted = true;
				if( OnGoalEvent != null )	OnGoalEvent( this );
			}
		}

		public bool bIsBuffering
		{
			get { return _bIsBuffering; }
		}

		/// <summary>
		/// Reached but not yet completed: it becomes a completion at the next EndBuffer.
		/// </summary>
		public bool bIsBufferedCompleted
		{
			get { return !_bIsCompleted && _iCurrentAmount >= iGoalAmount; }
		}

		public bool bIsCompleted
		{
			get { return _bIsCompleted; }
		}

		public void StartBuffer()
		{
			_bIsBuffering	= true;
			iBufferedAmount	= _iCurrentAmount;
		}

		public void EndBuffer()
		{
			_bIsBuffering	= false;
			if( bIsBufferedCompleted )
			{
				_bIsCompleted = true;
				if( OnGoalEvent != null )	OnGoalEvent( this );
			}
		}
	}
}
