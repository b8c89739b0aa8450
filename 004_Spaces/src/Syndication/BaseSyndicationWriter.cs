using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Web;
using System.Xml.Xsl;
using System.Xml.XPath;
using Spaces.BBS;
using Spaces.Blog;

namespace Spaces.Syndication
{
	/// <summary>
	/// Summary description for BaseSyndicationWriter.
	/// </summary>
	public abstract class BaseSyndicationWriter : XmlTextWriter
	{

		/// <summary>
		/// Only the StringWriter constructor loads config and _sw. The Stream constructor leaves
		/// both null.
		/// </summary>
		protected UserConfig config;
        private StringWriter _sw;

		bool _useAggBugs = false;
        private bool _allowComments = true;
		List<DayBook> _entries;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseSyndicationWriter"/> class.
		/// </summary>
		public BaseSyndicationWriter() : this(new StringWriter())
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseSyndicationWriter"/> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="encoding">The encoding.</param>
        public BaseSyndicationWriter(Stream stream, System.Text.Encoding encoding) : base(stream, encoding) 
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseSyndicationWriter"/> class.
		/// </summary>
		/// <param name="sw">The sw.</param>
		public BaseSyndicationWriter(StringWriter sw) : base(sw)
		{
			_sw = sw;
			
			// Needs SelroRelContext.Current when the writer is constructed, because config is
			// loaded from its BlogID here.
			config = Users.GetUserConfigByBlogID(SelroRelContext.Current.BlogID);
        }
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the writer.
		/// </summary>
		/// <value>The writer.</value>
		public StringWriter StringWriter
		{
			get
			{
				// Every read runs Build again on the same writer. RssHandler reads GetXml once and
				// then closes the writer.
				Build();
				return _sw;
			}
		}

		/// <summary>
		/// Gets the get XML.
		/// </summary>
		/// <value>The get XML.</value>
		public string GetXml
		{
			get
			{
				return StringWriter.ToString();
			}
		}
		#endregion

		#region public methods
		///<summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="BaseSyndicationWriter"/>.
		///</summary>
		///
		///<returns>
		/// A <see cref="System.String"/> that represents the current <see cref="BaseSyndicationWriter"/>.
		///</returns>
		public override string ToString()
		{
			// Like GetXml, this calls Build through StringWriter.
			return GetXml;
		}

		/// <summary>
		/// Builds this instance.
		/// </summary>
		protected abstract void Build();
		#endregion


		#region Options
        /// <summary>
        /// Gets or sets a value indicating whether [use agg bugs].
        /// </summary>
        /// <value><c>true</c> if [use agg bugs]; otherwise, <c>false</c>.</value>
		public bool UseAggBugs
		{
			// Off unless set. AllowComments starts on, and Entries stays null until assigned.
			get { return _useAggBugs; }
			set { _useAggBugs = value; }
		}


        public bool AllowComments
        {
            get { return _allowComments; }
            set { _allowComments = value; }
        }

        public List<DayBook> Entries
        {
            get { return _entries; }
            set { _entries = value; }
        }
		#endregion
		
	}
}
