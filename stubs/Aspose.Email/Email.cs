// Stand-in for the members of Aspose.Email (a paid package) that BelviTor calls: MBOX, EML and
// MailMessage hand on to MimeKit, MSG to MsgReader. No served package reads PST or OLM files, so
// PersonalStorage and OlmStorage are plain stand-ins: they open nothing and say so.
using System;
using System.Collections.Generic;
using System.IO;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        internal readonly MimeMessage m_message;

        internal MailMessage(MimeMessage message) => m_message = message;

        public static MailMessage Load(string path) => new MailMessage(MimeMessage.Load(path));

        // DateTime.MinValue when the message has no date
        public DateTime Date => m_message.Date == DateTimeOffset.MinValue ? DateTime.MinValue : m_message.Date.UtcDateTime;

        public string MessageId => m_message.MessageId;

        public string Subject => m_message.Subject;

        public void Save(Stream stream) => m_message.WriteTo(stream);
    }
}

namespace Aspose.Email.Mapi
{
    public class MapiMessage
    {
        readonly MsgReader.Outlook.Storage.Message m_message;

        MapiMessage(MsgReader.Outlook.Storage.Message message) => m_message = message;

        public static MapiMessage Load(string path) => new MapiMessage(new MsgReader.Outlook.Storage.Message(path, FileAccess.Read));

        /// <summary>
        /// Unlike Aspose's conversion, this copies only a few parts into a new MIME message: the
        /// sender, To and Cc, subject, sent time, message ID, text and HTML bodies, and attachments
        /// that are files. Bcc, other headers and attached messages are left out.
        /// </summary>
        public MailMessage ToMailMessage()
        {
            MimeMessage message = new MimeMessage();
            message.From.AddRange(Addresses(m_message.GetEmailSenderRfc822Format()));
            message.To.AddRange(Addresses(m_message.GetEmailRecipientsRfc822Format(MsgReader.Outlook.RecipientType.To)));
            message.Cc.AddRange(Addresses(m_message.GetEmailRecipientsRfc822Format(MsgReader.Outlook.RecipientType.Cc)));
            message.Subject = m_message.Subject ?? "";
            if (m_message.SentOn != null)
            {
                message.Date = m_message.SentOn.Value;
            }
            if (!string.IsNullOrEmpty(m_message.Id))
            {
                message.MessageId = m_message.Id.Trim('<', '>');
            }
            BodyBuilder body = new BodyBuilder { TextBody = m_message.BodyText, HtmlBody = m_message.BodyHtml };
            foreach (object attachment in m_message.Attachments)
            {
                if (attachment is MsgReader.Outlook.Storage.Attachment file)
                {
                    body.Attachments.Add(file.FileName, file.Data);
                }
            }
            message.Body = body.ToMessageBody();
            return new MailMessage(message);
        }

        static InternetAddressList Addresses(string text) => string.IsNullOrEmpty(text) ? new InternetAddressList() : InternetAddressList.Parse(text);
    }
}

namespace Aspose.Email.Storage.Mbox
{
    // An mbox file's messages, one after the other.
    public class MboxrdStorageReader : IDisposable
    {
        readonly Stream m_stream;
        readonly MimeParser m_parser;

        public MboxrdStorageReader(string path)
        {
            m_stream = File.OpenRead(path);
            m_parser = new MimeParser(m_stream, MimeFormat.Mbox);
        }

        // null after the last message
        public MailMessage ReadNextMessage() => m_parser.IsEndOfStream ? null : new MailMessage(m_parser.ParseMessage());

        public void Dispose() => m_stream.Dispose();
    }
}

namespace Aspose.Email.Storage.Pst
{
    public class PersonalStorage : IDisposable
    {
        /// <summary>
        /// Aspose opens the PST or OST file here, but this stub throws NotSupportedException for
        /// every path, so a caller never gets a storage to walk.
        /// </summary>
        public static PersonalStorage FromFile(string path) => throw new NotSupportedException($"{path} cannot be opened: no package here reads PST or OST files");

        public FolderInfo RootFolder => throw new NotSupportedException();

        public Mapi.MapiMessage ExtractMessage(MessageInfo info) => throw new NotSupportedException();

        public void Dispose()
        {
        }
    }

    public class FolderInfo
    {
        public IEnumerable<MessageInfo> GetContents() => throw new NotSupportedException();

        public IEnumerable<FolderInfo> GetSubFolders() => throw new NotSupportedException();
    }

    public class MessageInfo
    {
    }
}

namespace Aspose.Email.Storage.Olm
{
    public class OlmStorage : IDisposable
    {
        public OlmStorage(string path) => throw new NotSupportedException($"{path} cannot be opened: no package here reads OLM files");

        public IEnumerable<OlmFolder> FolderHierarchy => throw new NotSupportedException();

        public IEnumerable<OlmMessageInfo> EnumerateMessages(OlmFolder folder) => throw new NotSupportedException();

        public Mapi.MapiMessage ExtractMapiMessage(OlmMessageInfo info) => throw new NotSupportedException();

        public void Dispose()
        {
        }
    }

    public class OlmFolder
    {
        public IEnumerable<OlmFolder> SubFolders => throw new NotSupportedException();
    }

    public class OlmMessageInfo
    {
    }
}
