/*
 * Exports the sessions of a comparison data source to a CSV file picked in a native save dialog.
 * GenerateExcel builds a DataSource from the session data source, the active player and the
 * aggregator, then hands it to WriteDataAsync, which keeps running after GenerateExcel returns.
 * Each session gets a name line; each of its shot groups gets a club and tag line, a header row,
 * one row per enabled shot in that group and an average row. Every column comes from a shot
 * parameter listed by the ViewDataFactory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DataSystem;
using SelmeDex;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.Repositories;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using SFB;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace Settings.Excel
{
	public class ExcelGenerator 
	{
		private TextWriter _textWriter;
		private IDisposable _disposable;
		
		private const string DateFormat = "MM-dd-yyyy";
		private const string TitleName = "Save Report";
		private const string Format = "csv";
		private const string DateLabel = "Date";
		private const string TimeLabel = "Time";
		private const string AverageLabel = "Average";
		private const string SessionLabel = "Session";
		private const string NativeShareSubject = "FSX Pro Session";
		private const string DefaultReportTitle = "Session Report";

		private SessionDataAggregator _sessionDataAggregator;
		
		public void GenerateExcel(DataSystemFacade dataSystemFacade, IGenericSessionDataSource sessionDataSource, SessionDataAggregator sessionDataAggregator)
		{
			_sessionDataAggregator = sessionDataAggregator;
			var ShotGroup = sessionDataSource.GetShotGroupsForComparison();
			var activePlayer = dataSystemFacade.GetActivePlayer();
			Zenlanix.Reports.Modules.DataSources.DataSource dataSource = new Zenlanix.Reports.Modules.DataSources.DataSource(ShotGroup, activePlayer, null, Vector2.zero, _sessionDataAggregator);
				
            WriteDataAsync(dataSource);
		}

		/// <summary>
		/// As an async void method, its exceptions cannot reach the caller, so the catch below is
		/// the only place failures show up; there they are logged and the writer is closed.
		/// </summary>
		private async void WriteDataAsync(Zenlanix.Reports.Modules.DataSources.DataSource dataSource)
		{
			try
			{
				ViewDataFactory factory = ServiceLocator.Instance.ViewDataFactory;
				
				List<ShotParameter> shotParameters = factory.GetAllShotParameters();
				var created = DateTime.Now; 
				string date = $"{created.Month}-{created.Day}-{created.Year}"; 
        			
				string reportTitle = DefaultReportTitle;
        
				if (dataSource.Sessions.Length > 0)
				{
					// Created holds a tick count as a string. Parsing it gives the first session's
					// date, which replaces today's date in the title. The title joins name, date
					// and session id with periods and removes all spaces.
					DateTime createdPerformanceSession = new DateTime(Int64.Parse(dataSource.Sessions[0].Created)); 
					date = $"{createdPerformanceSession.Month}-{createdPerformanceSession.Day}-{createdPerformanceSession.Year}"; 
        				
					reportTitle =
						$"{dataSource.Sessions[0].Name}.{date}.{SessionLabel}{dataSource.Sessions[0].Id}".Replace(" ", "");
				}
				
				var initialPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
				var returnPath = StandaloneFileBrowser.SaveFilePanel(TitleName, initialPath, reportTitle, Format);
				
				// If the dialog returns an empty path, the StreamWriter constructor throws and the
				// catch logs it before anything is written.
				_textWriter =new StreamWriter(returnPath, false);
        				
					for (int sessionIndex = 0; sessionIndex < dataSource.Sessions.Length; sessionIndex++)
					{
						PerformanceSession session = dataSource.Sessions[sessionIndex];
						await _textWriter.WriteLineAsync($"{session.Name}");
						await _textWriter.WriteLineAsync($" ");

						for (int i = 0; i < session.ShotGroups.Count; i++)
						{
							ShotGroup dataSourceAllShotGroup = session.ShotGroups[i];
							var tagName = dataSourceAllShotGroup.Tags.Select(t => t.name).ToList();
							var tagNames = $"{string.Join(", ", tagName)}";
							// The tag names are joined with commas, so each tag lands in its own
							// cell after the club name.
							await _textWriter.WriteLineAsync($"{dataSourceAllShotGroup.ClubName}, {tagNames}");
							// The leading empty cell sits over the shot number column, which puts
							// Date and Time in the second and third cells.
							await _textWriter.WriteAsync(",");
        					
        					
							await _textWriter.WriteAsync($"{DateLabel},");
							await _textWriter.WriteAsync($"{TimeLabel},");
	        						
							if (dataSourceAllShotGroup.Enabled)
							{
								//write all of the shot parameters
								for (int parameterIndex = 0; parameterIndex < shotParameters.Count; parameterIndex++)
								{
									ShotParameter shotParameter = shotParameters[parameterIndex];
									var shotParamName = factory.GetDisplayInfo(shotParameter).Name;
									await _textWriter.WriteAsync($"{shotParamName},");
								}
	                    		
								await _textWriter.WriteLineAsync($" ");	
								
								for (int shotIndex = 0; shotIndex < session.Shots.Count; shotIndex++)
								{
									PerformanceShot performanceShot = session.Shots[shotIndex];
									if (performanceShot.ShotGroup?.Id == dataSourceAllShotGroup.Id && performanceShot.Enabled)
									{
										// The shot number is the shot's 1-based position in the
										// whole session, so the numbers within one group can skip
										// values.
										await _textWriter.WriteAsync($"{shotIndex + 1}" + ",");
										// Date and Time cells are written only when this parse
										// succeeds; otherwise the parameter values shift two cells
										// to the left.
										if (DateTime.TryParse(performanceShot.Created.ToShortDateString(), out var dateTime))
										{
											var localCreated = performanceShot.Created.ToLocalTime();
											var formattedDate = localCreated.ToString(DateTimeHelper.DATE_FORMAT_SHOT_EXCEL);
											var formattedTime = localCreated.ToString(DateTimeHelper.TIME_FORMAT_SHOT_EXCEL, CultureInfo.InvariantCulture);
											await _textWriter.WriteAsync($"{formattedDate.Trim()},");
											await _textWriter.WriteAsync($"{formattedTime} {TimeZoneInfo.Local.StandardName},");	
										}
										
										for (int parameterIndex = 0; parameterIndex < shotParameters.Count; parameterIndex++)
										{
											ShotParameter shotParameter = shotParameters[parameterIndex];
											var data = factory.GetDataInfoFromShot(performanceShot, shotParameter);
											var displayValue = data.DisplayValue();
                        					
											// Commas inside values become periods, so a decimal
											// comma does not split one value across two cells.
											displayValue = displayValue.Replace(",", ".");
											await _textWriter.WriteAsync($"{displayValue},");
										}
										await _textWriter.WriteLineAsync($" ");
									}		
								}
								
								// The three commas leave the date and time cells empty, so the
								// averages line up under the parameter headers.
								await _textWriter.WriteAsync($"{AverageLabel},,,");	
								for (int parameterIndex = 0; parameterIndex < shotParameters.Count; parameterIndex++)
								{
									ShotParameter shotParameter = shotParameters[parameterIndex];
									var data = factory.GetDataInfoFromGroup(dataSourceAllShotGroup, shotParameter, CalculationType.Average);
									
									var displayValue = data.DisplayValue();
                        					
									displayValue = displayValue.Replace(",", ".");
									await _textWriter.WriteAsync($"{displayValue},");
								}
								await _textWriter.WriteLineAsync($" ");
								await _textWriter.WriteLineAsync($" ");
							}	
							else
							{
								// A disabled group gets only the Date and Time header cells, with
								// no shot rows and no average row.
								await _textWriter.WriteLineAsync($" ");
							}
						
						}	
					}
					
				_textWriter.Close();
				_disposable?.Dispose();
			}
			catch(Exception e)
			{
				Logger.LogError(e.Message);
				_textWriter?.Close();
			}	
		}
		
	}
}
