/*
 * Emails a report through a REST endpoint. It builds a CSV from every enabled shot group in the
 * data source, encodes the CSV and the given PDF bytes as base64 attachments, and posts them in a
 * JSON body with an authorization header. A flag makes further calls be ignored while one send is
 * in flight. The asynchronous response clears that flag and is passed on through OnEmailResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using RestSharp;

public class ReportEmailer
{
    public class EmailResponseArgs: EventArgs
    {
        public IRestResponse response;

        public EmailResponseArgs(IRestResponse response)
        {
            this.response = response;
        }
    }
    /// <summary>
    /// Invoked from the REST client's callback with the raw response, which listeners must check
    /// for success.
    /// </summary>
    public EventHandler<EmailResponseArgs> OnEmailResponse;
    
    /// <summary>
    /// Set at the start of SendEmail and cleared only when the response arrives.
    /// </summary>
    private bool isSendingEmail = false;
    
    /// <summary>
    /// Layout for each session: a title line and a blank line, then for each enabled group a line
    /// with the club name and tags, a header row, one row per kept shot, an Average row and a blank
    /// line. Every row ends with a trailing comma.
    /// </summary>
    private string GenerateCsvData(DataSource dataSource)
    {
        StringBuilder csvBuilder = new StringBuilder();
        ViewDataFactory viewDataFactory = ServiceLocator.Instance.ViewDataFactory;
        
        // The same parameter list sets the columns of the header, of every shot row and of the
        // average row, so all of them line up.
        List<ShotParameter> shotParameters = viewDataFactory.GetAllShotParameters();

        foreach (var session in dataSource.Sessions)
        {
            csvBuilder.AppendLine($"Session: {session.Name}");
            csvBuilder.AppendLine($""); // Empty line for spacing
            
            foreach (var shotGroup in session.ShotGroups)
            {
                 if (shotGroup.Enabled)
                     {
                         var tags = shotGroup.Tags.Select(t => t.name).ToList();
                         var tagString = string.Join(", ", tags);
                         csvBuilder.AppendLine($"{shotGroup.ClubName}, {tagString}");
                             
                         // Header for shot data in CSV
                         csvBuilder.Append("Shot Number,");
                         csvBuilder.Append("Date,");
                         csvBuilder.Append("Time,");
                         for (int i = 0; i < shotParameters.Count; i++)
                         {
                             var parameter = shotParameters[i];
                             var displayInfo = viewDataFactory.GetDisplayInfo(parameter);
                             string propertyName = displayInfo.Name;
                             csvBuilder.Append($"{propertyName},");
                         }
                         csvBuilder.AppendLine();
                             
                         for (int j = 0; j < shotGroup.Shots.Count; j++)
                         {
                             var shot = shotGroup.Shots[j];
                             
                             // A shot is skipped if it is disabled or if its own group id differs
                             // from this group's id.
                             if (shot.Enabled && shot.ShotGroup.Id == shotGroup.Id)
                             {
                                 string date = shot.Created.ToShortDateString();
                                 string time = shot.Created.ToShortTimeString();

                                 // The date text is parsed back with the current culture so it can
                                 // be rewritten as MM-dd-yyyy; if parsing fails, both the short
                                 // date and the short time are used as they are.
                                 if (DateTime.TryParse(date, out var dateTime))
                                 {
                                     date = dateTime.ToString("MM-dd-yyyy");
                                     
                                     // The time is rebuilt only when it splits into exactly three
                                     // colon parts, as in 14:05:09 giving 14, 5 and 9; a form such
                                     // as 2:05 PM splits in two and keeps its short text.
                                     string[] tokens = time.Split(':');
                                     if (tokens.Length == 3)
                                     {
                                         int hours = int.Parse(tokens[0]);
                                         int minutes = int.Parse(tokens[1]);
                                         // Any fraction after a dot in the seconds part is
                                         // dropped.
                                         int seconds = int.Parse(tokens[2].Split('.')[0]);

                                         var lockedDateTime =
                                             new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hours, minutes, seconds);

                                         // The rebuilt value has unspecified kind, so ToLocalTime
                                         // treats it as UTC and shifts it by the local offset
                                         // before formatting it as a 12-hour time.
                                         time = lockedDateTime.ToLocalTime().ToString("hh:mm:ss tt");
                                     }
                                     
                                 }
                                 
                                 // The number is the shot's position in the group list plus one,
                                 // so skipped shots leave gaps; if the second of three shots is
                                 // disabled, the rows are numbered 1 and 3.
                                 csvBuilder.Append($"{j + 1},");
                                 csvBuilder.Append(date + ",");
                                 csvBuilder.Append(time + ",");
                                 for (int i = 0; i < shotParameters.Count; i++)
                                 {
                                     var parameter = shotParameters[i];
                                     string value = viewDataFactory.GetDataInfoFromShot(shot, parameter).DisplayValue();
                                     
                                     // Commas inside a value become dots so a decimal comma does
                                     // not split the cell; for example 12,5 is written as 12.5.
                                     value = value.Replace(",", ".");
                                     csvBuilder.Append($"{value},");
                                 }
                                     
                                 csvBuilder.AppendLine(); // Newline for each shot
                             }
                         }
                             
                         // Average row for the shot group
                         csvBuilder.Append("Average,");
                         // Two empty cells fill the Date and Time columns so that the averages sit
                         // under their parameter headers.
                         csvBuilder.Append(",,");
                         for (int i = 0; i < shotParameters.Count; i++)
                         {
                             var parameter = shotParameters[i];
                             var averageText = viewDataFactory
                                               .GetDataInfoFromGroup(shotGroup, parameter, CalculationType.Average).DisplayValue()
                                               .Replace(",", ".");
                             csvBuilder.Append($"{averageText},");
                         }
                         csvBuilder.AppendLine(); // Newline for data row
                             
                         csvBuilder.AppendLine(); // Empty line for spacing between shots
                     }
            }
        }
        return csvBuilder.ToString();
    }

    private byte[] GetCsvBytes(string csvData)
    {
        // Encoding.UTF8.GetBytes emits no byte order mark.
        return Encoding.UTF8.GetBytes(csvData);
    }


    /// <summary>
    /// byteArray is attached as reportName.pdf and the CSV built from dataSource as reportName.csv;
    /// reportName is also the subject, and addressCC fills the CC field.
    /// </summary>
    public void SendEmail(string baseUrl, byte[] byteArray, DataSource dataSource, string authToken, string addressCC, string reportName)
    {
        if(isSendingEmail)
        {
            Logger.LogWarning("Already sending an email! Ignoring request.");
            return;
        }
        isSendingEmail = true;
        
        string csvData = GenerateCsvData(dataSource);
        byte[] csvBytes = GetCsvBytes(csvData);
        
        var resource = "/api/alert/sendemail";
        
        var client = new RestClient(baseUrl);
        var request = new RestRequest(resource, Method.POST);
        request.AddHeader("Authorization", $"FS-Authorization-Token {authToken}");
        
        EmailAttachmentJson pdfAttachmentJson = new (byteArray, $"{reportName}.pdf", "pdf");
        EmailAttachmentJson csvAttachmentJson = new (csvBytes, $"{reportName}.csv", "csv");

        List<EmailAttachmentJson> attachments = new()
        {
            pdfAttachmentJson,
            csvAttachmentJson
        };
        
        EmailJson emailJson = new (addressCC, reportName , attachments);

        request.AddJsonBody(emailJson);
        
        Logger.Log($"SENDING EMAIL: {request}");
        
        // The post returns at once; OnResponse runs when the request finishes.
        client.PostAsync(request, OnResponse);
    }

    private void OnResponse(IRestResponse response, RestRequestAsyncHandle handle)
    {
        isSendingEmail = false;
        var args = new EmailResponseArgs(response);
        
        OnEmailResponse?.Invoke(this,args);
    }

/// <summary>
/// Body of the email request; the template name is the same for every email.
/// </summary>
[Serializable]
private class EmailJson
{
    public string EmailAddressCC;
    public string EmailSubject;
    public string EmailTemplate;
    
    public List<EmailAttachmentJson> EmailAttachments;

    public EmailJson(string emailAddressCC, string emailSubject, List<EmailAttachmentJson> emailAttachments)
    {
        EmailAddressCC = emailAddressCC;
        EmailSubject = emailSubject;
        EmailAttachments = emailAttachments;
        EmailTemplate = "ReportWithAttachment";
    }
}

[Serializable]
private class EmailAttachmentJson
{
    public string Data;
    public string FileName;
    public string Extension;


    /// <summary>
    /// Every attachment, the CSV as well as the PDF, is stored here as base64 text for the JSON
    /// body.
    /// </summary>
    public EmailAttachmentJson(byte[] pdfBytes, string fileName, string extension)
    {
        Data = Convert.ToBase64String(pdfBytes);
        FileName = fileName;
        Extension = extension;
    }
}
}
