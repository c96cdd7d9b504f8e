namespace Cysaren.ExchangeServerToolbox.Interfaces
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;

	/// <summary>
	/// Class representing the state of an batch operation to a specific backup
	/// </summary>
	[Serializable]
	public class BackupState
	{
		/// <summary>
		/// Holds a combination of flags, so an insert and a deletion can be in progress at the same
		/// time.
		/// </summary>
		private BackupStatus m_BackupStatus;
		private int m_BackupID;
		private static int m_MaxWaitTimeForCompletion;
		private string m_Path;
		private string m_LogMessage;

		/// <summary>
		/// Path of backup
		/// </summary>
		/// <remarks>
		/// Value may be null if no backup for this id has been created
		/// </remarks>
		public string Path
		{
			get { return m_Path; }
			set { m_Path = value; }
		}

		/// <summary>
		/// ID of backup to which this object refers
		/// </summary>
		public int ID
		{
			get { return m_BackupID; }
			set { m_BackupID = value; }
		}

		/// <summary>
		/// Current operation state status of backup
		/// </summary>
		public BackupStatus Status
		{
			get { return m_BackupStatus; }
		}

		/// <summary>
		/// Flag if insertion operation is still in progress
		/// </summary>
		public bool IsInsertInProgress { get { return ((this.m_BackupStatus & BackupStatus.InsertInProgress) > 0); } }

		public bool IsDeletionInProgress { get { return ((this.m_BackupStatus & BackupStatus.DeletionInProgress) > 0); } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStatus(BackupStatus pStatus)
		{
			// Progress flags are added to the current state, and InsertDone and DeletionDone also
			// clear their progress flag. Every other value, including Error, replaces the whole
			// state and drops all flags.
			switch (pStatus)
			{
				case BackupStatus.InsertDone:
					m_BackupStatus |= BackupStatus.InsertDone;
					// Clearing this flag is what lets WaitForBackupCompletion return.
					m_BackupStatus &= ~BackupStatus.InsertInProgress;
					break;
				case BackupStatus.DeletionDone:
					m_BackupStatus |= BackupStatus.DeletionDone;
					m_BackupStatus &= ~BackupStatus.DeletionInProgress;
					break;
				case BackupStatus.InsertInProgress:
				case BackupStatus.DeletionInProgress:
					m_BackupStatus |= pStatus;
					break;
				case BackupStatus.NoBackup:
				case BackupStatus.Error:
				default:
					// Replacing the state ends any wait, because no progress flag is left set.
					m_BackupStatus = pStatus;
					break;
			}
		}

		/// <summary>
		/// Error message of backup, null if no error.
		/// </summary>
		public string LogMessage
		{
			get { return m_LogMessage; }
			set { m_LogMessage = value; }
		}

		/// <summary>
		/// maximum time to wait for completion of insert statement (in milliseconds)
		/// </summary>
		public static int MaxWaitTimeForCompletion
		{
			get { return m_MaxWaitTimeForCompletion; }
			set { m_MaxWaitTimeForCompletion = value; }
		}

		/// <summary>
		/// Wait for backup completion
		/// </summary>
		/// <param name="pbstate">object whose backup process should be waited for completion</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WaitForBackupCompletion(BackupState pbstate)
		{
			WaitForBackupStatus(pbstate, BackupStatus.InsertInProgress);
		}

		/// <summary>
		/// Wait for backup deletion
		/// </summary>
		/// <param name="pbstate">object whose backup deletion process should be waited for completion</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WaitForBackupDeletion(BackupState pbstate)
		{
			WaitForBackupStatus(pbstate, BackupStatus.DeletionInProgress);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void WaitForBackupStatus(BackupState pbstate, BackupStatus pProgressStatus)
		{
			DateTime starttime = DateTime.Now;
			// Polls until the watched progress flag clears. It returns at once if the flag was
			// never set.
			while ((pbstate.Status & pProgressStatus) > 0)
			{
				// With the default of 30000 ms, a job still running after about 30 s stops the
				// wait. The result is then an Error state rather than an exception.
				if ((DateTime.Now - starttime).TotalMilliseconds > MaxWaitTimeForCompletion)
				{
					break;
				}
				// 200 ms polling keeps the CPU idle. It means completion is noticed up to 200 ms
				// late.
				Thread.Sleep(200);
			}
			// Checked again after the loop, so a flag that clears right at the timeout does not
			// count as a failure.
			if ((pbstate.Status & pProgressStatus) > 0)
			{
				// Error replaces all flags, so the job is no longer reported as in progress.
				pbstate.SetStatus(BackupStatus.Error);
				pbstate.LogMessage = string.Format(Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.WaitingTimeForMessageToGetBackupStatus0Exceeded, pProgressStatus);
			}
		}

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		static BackupState()
		{
			// The default timeout is 30 s. The value is static, so changing it affects every
			// BackupState and every wait.
			MaxWaitTimeForCompletion = 30000;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BackupState()
		{
			// -1 marks a state not yet bound to a backup.
			m_BackupID = -1;
		}

		#endregion
	}
}
