using System;
using System.ServiceModel;
using Cysaren.SpamUtils;

namespace Cysaren.WcfSpamd
{
	/// <summary>
	/// Call this Interface from any client to get access to all CysarenWcfSpamd methods
	/// </summary>
	[ServiceContract]
	public interface ICysarenSpamdHelper : Cysaren.ServiceModel.ITestChannel, Cysaren.SpamUtils.ISpamTest
	{
		/// <summary>
		/// This will cleanly shutdown and exit this application.
		/// </summary>
		[OperationContract]
		void ShutdownApplication();
		/// <summary>
		/// Train the Bayes database.
		/// </summary>
		/// <param name="pMail">Text of complete message to train</param>
		/// <param name="pIsSpam">True if SPAM message, false if HAM</param>
		/// <param name="pForgetBeforeTelling">True to find and remove this message from Bayes
		/// database before training it. False to just train without looking to see if it has
		/// already been Trained.</param>
		[OperationContract]
		bool TrainBayes(Byte[] pMail, bool pIsSpam, bool pForgetBeforeTelling);
		/// <summary>
		/// Test a complete message for spam. It is declared here with OperationContract so it stays
		/// part of this service contract whether or not ISpamTest is itself a ServiceContract. The
		/// same byte-array message form is used as in TrainBayes.
		/// </summary>
		[OperationContract]
		SpamTestResults SpamTest(Byte[] pMail);
	}
}
