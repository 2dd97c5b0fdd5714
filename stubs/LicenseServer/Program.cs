// Stand-in for the vendor's license server, which can't be had here. It decrypts each request with
// the project's key and always refuses: every answer carries code 1 (WrongRequest) and a message.
// It never grants a trial, a license, a renewal or anything else.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Xml.Serialization;
using WeldaLio.Bo;
using WeldaLio.Bo.Core;
using WeldaLio.Bo.Core.Local;
using WeldaLio.Constants;
using WeldaLio.Services;

namespace LicenseServer
{
    static class Program
    {
        /// <summary>
        /// Usage: LicenseServer.exe http://127.0.0.1:8731/ protection.xml. Serves until stopped and
        /// prints a line for each request it refuses.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: LicenseServer.exe <listen prefix, such as http://127.0.0.1:8731/> <protection.xml>");
                return 2;
            }
            var project = (ProjectOptionsManualProtection)XmlSerialization.Deserialize(XmlSerializers.ProjectOptionsManualProtection, File.ReadAllBytes(args[1]));
            SymmetricKey key = KeyProvider.CreateKey(project.AesEncryptionKey);
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                byte[] answer = null;
                try
                {
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    var request = (ServiceRequest)XmlSerialization.Deserialize(XmlSerializers.ServiceRequest, key.Decrypt(body.ToArray()));
                    object refusal = request == null ? null : Refuse(request);
                    if (refusal != null)
                    {
                        answer = key.Encrypt(XmlSerialization.Serialize(new XmlSerializer(refusal.GetType()), refusal));
                        Console.WriteLine("Refused " + request.Type + (request.LicenseCode == null ? string.Empty : " " + request.LicenseCode));
                    }
                }
                catch (CryptographicException)
                {
                }
                if (answer == null)
                    context.Response.StatusCode = 400;
                else
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The refusal of the request's kind: code 1 and a message; for an unbind, one such result
        /// per binding. Null for a request kind the clients don't send.
        /// </summary>
        static object Refuse(ServiceRequest request)
        {
            string message = "The stand-in license server refuses " + request.Type + ".";
            switch (request.Type)
            {
                case MessageType.ActivationRequest:
                    return new LocalActivation { ClientResponseCode = ClientActivationResponseCode.WrongRequest, Message = message };
                case MessageType.RegistrationRequest:
                    return new LocalRegistration { ClientResponseCode = ClientRegistrationResponseCode.WrongRequest, Message = message };
                case MessageType.RenewalRequest:
                    return new LocalRenewal { ClientResponseCode = ClientRenewalResponseCode.WrongRequest, Message = message };
                case MessageType.LicenseValidationRequest:
                    return new LocalLicenseValidation { ClientResponseCode = ClientLicenseValidationResponseCode.WrongRequest, Message = message };
                case MessageType.CheckUpdatesRequest:
                    return new LocalProductUpdates { ClientResponseCode = ClientCheckUpdatesResponseCode.WrongRequest, Message = message };
                case MessageType.SubscribeForNewsRequest:
                    return new LocalSubscribeForNews { ClientResponseCode = ClientSubscribeForNewsResponseCode.WrongRequest, Message = message };
                case MessageType.UnbindHardwareRequest:
                    int count = request.BindingsToUnbind == null ? 0 : request.BindingsToUnbind.Length;
                    var results = new LocalUnbindHardwareResult[count];
                    for (int index = 0; index < count; index++)
                        results[index] = new LocalUnbindHardwareResult { ResponseCode = ClientDeregisterSoftwareResponseCode.WrongRequest, Message = message };
                    return new LocalUnbindManyHardware { UnbindResults = results };
                default:
                    return null;
            }
        }
    }
}
