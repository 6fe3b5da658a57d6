/*
 * Exports one account from the main form's shared dataset as QIF text, and reads QIF or OFX
 * statements back into a list of Ptrans records. Export writes the header and an opening-balance
 * record, then passes each Transactions row to WriteTrans and, for investment accounts, each
 * InvTrans row to WriteInv. Both writers look up names through the static helpers, which query
 * Form1.FMain.dataSet1. The two parsers fill one Ptrans at a time and hand it to AddTrans when a
 * record ends. Callers then read list and check Error, because OFXParse always returns 1 and
 * QifParse returns 1 unless it meets an unknown header.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Collections;

namespace finance
{
    public class parser
    {
		/// <summary>
		/// Holds every Ptrans added by either parser. Nothing here clears it, so a second parse on
		/// the same instance appends to the first.
		/// </summary>
		public ArrayList list;
		/// <summary>
		/// Set to true when a parse throws. Only the constructor sets it back to false.
		/// </summary>
		public bool Error;
		public parser()
		{
			list = new ArrayList();
			Error = false;
		}
		/// <summary>
		/// Builds "Category:Subcategory", e.g. "Food:Groceries". It returns "" when no Category row
		/// matches, and the category name alone when no Subcats row matches. The subcategory is
		/// looked up by SubID alone.
		/// </summary>
		public static string GetCatName(int CatID, int SubID) {
			DataTable CatTable = Form1.FMain.dataSet1.Tables["Category"];
			DataTable Subs = Form1.FMain.dataSet1.Tables["Subcats"];
			string ret = "";
			DataRow[] d = CatTable.Select("CatID = "+CatID);
			if(d.Length > 0) {
				ret =(string)d[0]["Name"];
				d = Subs.Select("SubID="+SubID);
				if(d.Length > 0) {
					ret+=":"+(string)d[0]["Name"];
				}
			}
			return ret;
		}
		/// <summary>
		/// Returns "" for an unknown account id, so a transfer line can come out as "L[]".
		/// </summary>
		public static string GetAcctName(int AccID) {
			DataTable g = Form1.FMain.dataSet1.Tables["Accounts"];
			DataRow[] Rows = g.Select("AccID="+AccID);
			if(Rows.Length > 0) {
				return (string)Rows[0]["Name"];
			}
			return "";
		}
		public void WriteTrans(StreamWriter sr, DataRow B) {
			DataTable st = Form1.FMain.dataSet1.Tables["SplitTable"];
			// Rows flagged 10 are never exported, nor the cash rows of investment transactions (9) in their investment
			// account, which WriteInv writes; a cash row paid from or into another account is written as it stands.
			if(B["Flag"] != DBNull.Value) {
				if((int)B["Flag"] == 10 || (int)B["Flag"] == 9 && GetRow("InvTrans", "LinkID="+B["TransID"]+" AND AccID="+B["AccID"]) != null)
					return;
			}
			// Each record is written as D date, T amount, an optional C cleared flag, N, P, M,
			// then an L line or split lines, closed by "^". Dates use the current culture's short
			// format.
			sr.WriteLine("D"+((DateTime) B["Date"]).ToShortDateString());
			sr.WriteLine("T"+((decimal) B["Amount"]).ToString());
			//------State------------------------------------------------
			int state = (int)B["State"];
			// State 0 writes no C line, 1 writes "C*", and any higher value writes "CX".
			if(state>0) {
				string s = "CX";
				if(state == 1)
					s = "C*";
				sr.WriteLine(s);
			}
			sr.WriteLine("N"+(string) B["Num"]);
			sr.WriteLine("P"+(string) B["Payee"]);
			sr.WriteLine("M"+(string) B["Comment"]);
			DataRow[] dd;
			// Type 2 and 3 are the two halves of a transfer, so the L line names the other account in
			// brackets instead of a category.
			if((int)B["Type"] == 2 || (int)B["Type"] == 3) {
				sr.WriteLine("L["+GetAcctName((int)B["TransAcct"])+"]");
			}
			else if(B["SubID"] != DBNull.Value) {
				// SubID -5 marks a split. Each SplitTable row with the same TransID adds an S
				// category, an E description and a $ amount, in the order Select returns them.
				if((int)B["SubID"] == -5) {
					dd = st.Select("TransID="+((int)B["TransID"]));
					foreach(DataRow R in dd) {
						sr.WriteLine("S"+GetCatName((int)R["CatID"], (int)R["SubID"]));
						sr.WriteLine("E"+(string)R["Description"]);
						sr.WriteLine("$"+((decimal)R["Amount"]));
					}
				}
				else {
					// A null or non-positive CatID leaves the record with no L line.
					if(B["CatID"] != DBNull.Value && (int)B["CatID"] >0) {
						sr.WriteLine("L"+GetCatName((int)B["CatID"], (int)B["SubID"]));
					}
				}
			}
			sr.WriteLine("^");
		}
		/// <summary>
		/// The query must match at least one row, because the first match's column is read without
		/// a length check.
		/// </summary>
		public static object GetObj(string STable, string Col, string query) {
			DataTable g = Form1.FMain.dataSet1.Tables[STable];
			DataRow[] Rows = g.Select(query);
			return Rows[0][Col];
		}
		/// <summary>
		/// Returns null when nothing matches, which WriteTrans uses as an existence test.
		/// </summary>
		public static DataRow GetRow(string STable, string query) {
			DataTable g = Form1.FMain.dataSet1.Tables[STable];
			DataRow[] p = g.Select(query);
			if(p.Length > 0)
				return p[0];
			return null;

		}
		public void WriteInv(StreamWriter sr, DataRow B, int AccID) {
			sr.WriteLine("D"+((DateTime) B["Date"]).ToShortDateString());
			string[] names = {"Buy", "Sell", "Div", "Reinvdiv", "ShrsIn", "ShrsOut",
								 "MiscInc", "MiscExp"};
			// Activity indexes names, so it must be 0 to 7. The order matches the list in
			// ParseActivity, so exported actions read back as the same index.
			string s = names[(int)B["Activity"]];
			bool xfer = false;
			if(B["LinkAcct"] != DBNull.Value) {
				// A link to a different account makes the action a transfer, e.g. "Buy" becomes
				// "BuyX", and xfer adds the account to the L line below.
				if((int)B["LinkAcct"] != AccID) {
					s+="X";
					xfer = true;
				}
			}
			sr.WriteLine("N"+s);
			sr.WriteLine("Y"+(string) GetObj("Investments", "Symbol", "InvID="+((int)B["InvID"])));
			sr.WriteLine("I"+((decimal) B["Price"]).ToString());
			sr.WriteLine("Q"+((int)B["Qty"]));
			if((string)B["Comment"] != "") {
				sr.WriteLine("M"+((string) B["Comment"]));
			}
			sr.WriteLine("O"+((decimal) B["Commission"]).ToString());
			// The category comes from the linked Transactions row. With a transfer the line looks
			// like "LFood:Groceries|[Savings]".
			if(B["LinkID"] != DBNull.Value) {
				//Write category
				DataTable tr = Form1.FMain.dataSet1.Tables["Transactions"];
				DataRow[] d = tr.Select("TransID="+((int)B["LinkID"]));
				if(d.Length > 0) {
					DataRow dt = d[0];
					if(dt != null) {
						if(dt["CatID"] != DBNull.Value) {
							if((int)dt["CatID"] > 0) {
								s = "L"+GetCatName((int)dt["CatID"], (int)dt["SubID"]);
								if(xfer == true) {
									s+="|["+GetAcctName((int)B["LinkAcct"])+"]";
								}
								sr.WriteLine(s);
							}
						}
						// With no category, a transfer's L line names the account alone.
						else if(xfer == true)
							sr.WriteLine("L|["+GetAcctName((int)B["LinkAcct"])+"]");
					}
				}
			}
			// The $ line is written only when a linked account exists, even if it is this same
			// account.
			if(B["LinkAcct"] != DBNull.Value) {
				sr.WriteLine("$"+((decimal)B["Amount"]));
			}
			
			sr.WriteLine("^");
		}
		/// <summary>
		/// File.CreateText overwrites any existing file. An account type outside 0 to 4 leaves the
		/// header as "!Type:" alone.
		/// </summary>
		public void Export(int AccID, string FileName) {
			DataTable acc = Form1.FMain.dataSet1.Tables["Accounts"];
			DataTable inv = Form1.FMain.dataSet1.Tables["InvTrans"];
			DataTable t = Form1.FMain.dataSet1.Tables["Transactions"];
			StreamWriter sr = null;
			try
			{
				sr = File.CreateText(FileName);
				DataRow[] Accounts = acc.Select("AccID ="+AccID);
				int z = (int)Accounts[0]["Type"];
				string Header = "!Type:";
				switch(z) {
					case 0: Header+="Bank"; break;
					case 1: Header+="CCard"; break;
					case 2: Header+="Cash"; break;
					case 3: Header+="Invst"; break;
					case 4: Header+="Oth L"; break;
				}
				sr.WriteLine(Header);
				
				// Rows are sorted by date, so the first row's date also dates the opening-balance
				// record.
				DataRow[] Transactions = t.Select("AccID =" + AccID, "Date ASC");
				if(Transactions.Length > 0) {
					DateTime d = (DateTime)Transactions[0]["Date"];
					sr.WriteLine("D"+d.ToShortDateString());
				}
				// The opening balance is written as a cleared record whose L line names this
				// account itself in brackets.
				sr.WriteLine("T" + ((decimal) Accounts[0]["StartBalance"]).ToString());
				sr.WriteLine("CX");
				sr.WriteLine("POpening Balance");
				sr.WriteLine("L[" + (string) Accounts[0]["Name"] + "]");
				sr.WriteLine("^");
				foreach(DataRow B in Transactions) {
					WriteTrans(sr, B);
				}
				// Investment rows are written after all cash transactions rather than merged with
				// them by date.
				if((int)Accounts[0]["Type"] == 3) {
					Transactions = inv.Select("AccID=" + AccID, "Date ASC");
					foreach(DataRow A in Transactions) {
						WriteInv(sr, A, AccID);
					}
				}
				sr.Close();
			}
			catch(Exception)
			{
				MessageBox.Show("Error writing to file", "Ralnoria", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				if(sr != null)
					sr.Close();
			}
		}
		/// <summary>
		/// Str is a file path when IsFile is true, otherwise the XML text itself. The input must be
		/// well-formed XML, because XmlTextReader rejects SGML-style tags that are left unclosed.
		/// </summary>
		public int OFXParse(string Str, bool IsFile) {
			Ptrans p = new Ptrans();
			XmlTextReader xml= null;
			try {
				if(IsFile == true) {
					xml = new XmlTextReader(Str);
				}
				else {
					xml = new XmlTextReader(new StringReader(Str));
				}
				xml.WhitespaceHandling = WhitespaceHandling.None;
				xml.DtdProcessing = DtdProcessing.Ignore;
				// The DTD is ignored and the resolver is null, so external entities and references
				// are not fetched.
				xml.XmlResolver = null;
				// Remembers the latest element name, so the text node that follows is assigned to
				// the matching field.
				string cName = "";
				while(xml.Read()) {
					switch (xml.NodeType) {
						case XmlNodeType.Element:
							if(xml.Name == "STMTTRN") {
								p = new Ptrans();
							}
							cName = xml.Name;
							break;
						case XmlNodeType.EndElement:
							if(xml.Name == "STMTTRN") {
								AddTrans(p);
							}
							break;
						case XmlNodeType.Text:
							if(cName == "DTPOSTED") {
								// The first eight characters are read as a four-digit year,
								// two-digit month and two-digit day. Any time or zone part is
								// ignored.
								int yr = int.Parse(xml.Value.Substring(0,4));
								int mo = int.Parse(xml.Value.Substring(4,2));
								int da = int.Parse(xml.Value.Substring(6,2));
								p.date = new DateTime(yr,mo,da);
							}
							else if(cName == "TRNAMT") {
								// decimal.Parse uses the current culture, so a decimal point may
								// fail under cultures that use a comma.
								p.TAmount = decimal.Parse(xml.Value);
							}
							else if(cName == "CHECKNUM" || cName == "REFNUM") {
								p.CheckNum = xml.Value;
							}
							else if(cName == "NAME"	|| cName == "PAYEE") {
								p.Payee = xml.Value;
							}
							else if(cName == "MEMO") {
								p.Memo = xml.Value;
							}
							break;
						case XmlNodeType.Attribute:
							break;
					}
				}
				xml.Close();
			}catch (Exception) {
				MessageBox.Show("An unknown error occured while parsing file!", "Ralnoria", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				xml.Close();
				Error = true;
			}
			return 1;
		}
		/// <summary>
		/// Only PBank collects detail lines. Lines in the account, category, class and security
		/// sections are read and dropped.
		/// </summary>
		private enum ParseState {PNone, PBank, PAccount, PClass, PCat, PSecurity};
		/// <summary>
		/// Header lines start with '!' and are compared in lower case. Any other line is a
		/// one-character code followed by its value.
		/// </summary>
		public int QifParse(string FileName) {
			ParseState P;
			P = ParseState.PNone;
			Ptrans p = new Ptrans();
			int ret = -1;
			StreamReader sr = null;
			try {
				sr = File.OpenText(FileName);
				string str;
				char type;
				string Val;
				string curr = "";
				while((str = sr.ReadLine()) != null) {
					// A blank line, such as a trailing one, holds no code and is skipped.
					if(str.Length == 0)
						continue;
					if(str[0] == '!') {
						str = str.Substring(1, str.Length-1).ToLower();
						curr = str;
						switch(str) {
							case "type:bank": case "type:cash": case "type:ccard": 
							case "type:invst": case "type:port": case "type:oth a": 
							case "type:oth l": 
								P = ParseState.PBank;
								// Each account-type header starts a fresh record, and Invst is set
								// only for "type:invst".
								p = new Ptrans();
								if(str == "type:invst")
								    p.Invst = true;
								p.First = true;
								break;
							case "account": {P = ParseState.PAccount; break;}
							case "type:cat": { P = ParseState.PCat; break;}
							case "type:class": { P = ParseState.PClass; break;}
							case "security": { P = ParseState.PSecurity; break;}
							// An unknown header stops parsing and returns -1. Records already
							// added stay in list.
							default: {ret = -1; sr.Close(); return ret;}
						}
					}
					else {
						switch(P) {
							case ParseState.PBank: {
								type = str[0];
								Val = str.Substring(1, str.Length-1);
								switch(type) {
									case 'A': p.Address.Add(Val); break;
									case 'D': p.date = ParseDate(Val); break;
									case 'T': p.TAmount = ParseDecimal(Val); break;
									case 'P': p.Payee = Val; break;
									// In an investment section, N holds the action rather than a
									// check number.
									case 'N': if(curr == "type:invst")
												p.Activity = ParseActivity(Val);
											  else
												p.CheckNum = Val; 
											  break;
									// Any C value marks the record cleared (1), and "X" marks it
									// 2. This mirrors the export, where state 1 writes C* and
									// higher states write CX.
									case 'C': p.Cleared = 1; if(Val == "X") p.Cleared = 2; break;
									case 'M': p.Memo = Val; break;
									case 'I': p.SharePrice = ParseDecimal(Val); break;
									case 'Q': p.Qty = Int32.Parse(Val); break;
									case 'Y': p.SecName = Val; break;
									case 'O': p.Comm = ParseDecimal(Val); break;
									case 'L': p.Category = Val; break;
									// In an investment record with a recognised action, $ is the
									// total amount. Otherwise it is a split amount, kept in step
									// with SplitC (S) and SplitD (E) by order of appearance.
									case '$': {
										if(curr == "type:invst" && p.Activity != -1)
											p.TAmount = ParseDecimal(Val);
										else
											p.SplitA.Add(ParseDecimal(Val));
										break;
									}
									case 'S': p.SplitC.Add(Val); break;
									case 'E': p.SplitD.Add(Val); break;
									// "^" ends a record. It is added to list, and a new Ptrans
									// takes the following lines.
									case '^': AddTrans(p); p = new Ptrans(); break;
								}
								break;
							}
						}
					}
				}
				sr.Close();
			}catch(Exception) {
				MessageBox.Show("An unknown error occured while parsing file!", "Ralnoria", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				if(sr != null)
					sr.Close();
				Error = true;
			}
			return 1;
		}
		/// <summary>
		/// Matches by substring, taking the first hit in list order, so "SellX" gives 1 and
		/// "ShrsIn" gives 4. An empty or unknown action gives -1.
		/// </summary>
		private int ParseActivity(string a) {
			if(a == "") {
				return -1;
			}
			string [] alist = {"Buy", "Sell", "Div", "Reinvdiv", "ShrsIn", "ShrsOut", "MiscInc", "MiscExp"};
			for(int i = 0;i<alist.Length;i++) {
				if(a.IndexOf(alist[i])!= -1) {
					return i;
				}
			}
			return -1;
		}
        /// <summary>
        /// Parses with the current culture's date rules, and throws on a date it cannot read.
        /// </summary>
        private DateTime ParseDate(string a) {
            return DateTime.Parse(a);
        }
		private decimal ParseDecimal(string a) {
			return decimal.Parse(a);
		}
		private void AddTrans(Ptrans a) {
			list.Add(a);
		}
	}
	/// <summary>
	/// Holds one parsed transaction. Strings start empty, split lists start empty, and AccID and
	/// Activity start at -1, meaning not set.
	/// </summary>
	class Ptrans {
		public DateTime date;
		public bool Invst;
		public decimal TAmount;
		public string Payee;
		public string SecName;
		public string Action;
		public decimal SharePrice;
		public ArrayList Address;
		public string CheckNum;
		public string Category;
		public int Cleared;
		public string Memo;
		public decimal Comm;
		public int Qty;
		public ArrayList List;
		public ArrayList SplitD;
		public ArrayList SplitC;
		public ArrayList SplitA;
		public string Cat;
		public string SubCat;
		public string AccName;
		public int Activity;
		public bool First;
		public int AccID;
		public int InvID;
		public Ptrans() {
			SplitA = new ArrayList();
			SplitD = new ArrayList();
			SplitC = new ArrayList();
			Address = new ArrayList();
			Cleared = 0;
			Invst = false;
			SecName = "";
			First = false;
			Cat = "";
			SubCat = "";
			AccName = "";
			this.Category = "";
			Cleared = 0;
			Memo = "";
			AccID = -1;
			Activity = -1;
			CheckNum = "";
			Payee = "";
			SharePrice = 0;
			Comm = 0;
			Qty = 0;
			Cat = "";
			SubCat = "";
		}
	}
}
