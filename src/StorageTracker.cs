using System;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace IceNine
{
    /// <summary>
    /// Class that contains all the methods for loading and saving.
    /// </summary>
    public static class StorageTracker
    {
        #region Fields
        /// <summary>
        /// All saves and loads share this one container, so the file names below must stay distinct
        /// within it.
        /// </summary>
        const string containerName = "IceNine";
        const string optionsFile = "Options.xml";
        const string highScoresFile = "HighScores.xml";
        /// <summary>
        /// Each save is first written here and only then moved over the real file, so a write that
        /// fails partway leaves the previous file in place.
        /// </summary>
        const string tempFile = "TempIce9.xml";

        /// <summary>
        /// Kept for the whole run once the player picks it, so the selector is shown only while
        /// this is null or the device is disconnected.
        /// </summary>
        static StorageDevice storageDevice;
        /// <summary>
        /// Shared between the public entry points and the async callbacks, so it carries the
        /// pending request across the device selector. A second Save or Load before the callback
        /// runs overwrites it.
        /// </summary>
        static FileType fileType;
        #endregion

        static StorageTracker()
        {
            fileType = FileType.None;
        }

        /// <summary>
        /// Saves the file name in question
        /// </summary>
        /// <param name="saveFile">File to save</param>
        public static void Save(FileType saveFile)
        {
            // Set before the trial check because that check may narrow it, and DoSave reads this
            // field, not the argument.
            fileType = saveFile;

            //if one user is on trial mode
            if (Guide.IsTrialMode)
            {
                //and is trying to save high score
                if (fileType == FileType.HighScores)
                    //just ignore the call
                    return;
                //and this was an all file save
                if (fileType == FileType.All)
                    //just save options
                    fileType = FileType.Options;
            }

            //if the device is not connected
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                //wrap this all in a try catch block because we don't know that the user
                //has finished signing in yet
                try
                {
                    //if the dialog box isn't visible
                    if (!Guide.IsVisible)
                    {
                        //show it
                        Guide.BeginShowStorageDeviceSelector(CallbackSave, null);
                    }
                }
                //and catch if we break it
                catch (Exception)
                { }
            }
            else
            {
                //this is the actual save game
                DoSave();
            }
        }

        /// <summary>
        /// Callback for when the user has finished choosing a storage device
        /// </summary>
        /// <param name="ar">IAsync info</param>
        static void CallbackSave(IAsyncResult ar)
        {
            // Null when the player cancels the selector, and then nothing is saved and the request
            // is dropped.
            storageDevice = Guide.EndShowStorageDeviceSelector(ar);

            if (storageDevice != null)
                DoSave();
        }

        /// <summary>
        /// Does the actual save of the necessary data
        /// </summary>
        static void DoSave()
        {
            //opens the container in the storage device
            using StorageContainer container = storageDevice.OpenContainer(containerName);

            //path of the temporary file
            string tempFilename = Path.Combine(container.Path, tempFile);

            //handles the saving of multiple files
            while (fileType != FileType.None)
            {
                //serializer for said file
                XmlSerializer serializer;

                //string that actually stores the final name of the file
                string finalFilename;

                //FileStream that creates a temp file between serializations
                using FileStream file = File.Open(tempFilename, FileMode.Create);

                //if either the current (or the next) file to save is HighScores
                if (fileType == FileType.HighScores ||
                    fileType == FileType.All)
                {
                    //start serializing high score data
                    serializer = new XmlSerializer(typeof(SaveHighScores));
                    // HighScores is written before Options when All is requested, because this
                    // branch turns All into Options and loops once more.
                    serializer.Serialize(file, HighScores.data);
                    finalFilename = Path.Combine(container.Path, highScoresFile);

                    //if the next one is options too
                    if (fileType == FileType.All)
                        //set it up to save that before exiting
                        fileType = FileType.Options;
                    else
                        //otherwise, we're done
                        fileType = FileType.None;
                }
                else
                {
                    //start serializing options data
                    serializer = new XmlSerializer(typeof(SaveOptions));
                    serializer.Serialize(file, Options.data);
                    finalFilename = Path.Combine(container.Path, optionsFile);

                    // Ending on None is what stops the loop in DoSave, so every branch must leave
                    // fileType at HighScores, Options or None.
                    fileType = FileType.None;
                }

                //close the file stream
                file.Close();

                //delete the file if it already exists
                if (File.Exists(finalFilename))
                    File.Delete(finalFilename);

                //move the file from the temp location to the storage location
                File.Move(tempFilename, finalFilename);
            }

            //finally, dispose of the container
            container.Dispose();
        }

        /// <summary>
        /// Loads the requested files from the chosen device. Unlike Save, this has no trial
        /// restriction. A missing file is skipped, so the current in-memory data stays as it is.
        /// </summary>
        public static void Load(FileType loadFile, GameScreen screen)
        {
            fileType = loadFile;

            //if the device is not connected
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                //wrap this all in a try catch block because we don't know that the user
                //has finished signing in yet
                try
                {
                    //if the dialog box isn't visible
                    if (!Guide.IsVisible)
                    {
                        //show it
                        //set it up with async data in its place that is actually
                        //the screen the manager wants to send to us
                        Guide.BeginShowStorageDeviceSelector(CallbackLoad, screen);
                    }
                }
                //and catch if we break it
                catch (Exception)
                { }
            }
            else
            {
                //this is the real meat of the method
                DoLoad();
            }
        }

        /// <summary>
        /// Callback for async loading storage device selector
        /// </summary>
        /// <param name="ar"></param>
        static void CallbackLoad(IAsyncResult ar)
        {
            // The screen passed to Load comes back as AsyncState, so the callback can refresh it
            // after the data changes.
            storageDevice = Guide.EndShowStorageDeviceSelector(ar);

            if (storageDevice != null)
            {
                // Loading has to finish before the options screen rebuilds its text, or the menu
                // would show the old values.
                DoLoad();

                //if the current screen is the options screen
                //then we want to "refresh" its data
                if (ar.AsyncState is OptionsMenuScreen)
                {
                    (ar.AsyncState as OptionsMenuScreen).SetMenuEntryText();
                }
            }
        }

        /// <summary>
        /// Does the real load
        /// </summary>
        static void DoLoad()
        {
            //opens the container on the selected storage device
            using StorageContainer container = storageDevice.OpenContainer(containerName);

            //if we're doing high scores or all, we start there
            if (fileType == FileType.HighScores ||
                fileType == FileType.All)
            {
                //get the path of the high scores file
                string filename = Path.Combine(container.Path, highScoresFile);

                //if that file exists
                if (File.Exists(filename))
                {
                    //open for reading
                    using FileStream file =
                        File.Open(filename, FileMode.Open, FileAccess.Read);

                    //startup the deserialization
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveHighScores));
                    //save the static data, since it is static, don't need to be clever
                    HighScores.data = (SaveHighScores)serializer.Deserialize(file);

                    //close the file
                    file.Close();
                }
            }
            
            //following the exact same pattern as above
            if (fileType == FileType.Options ||
                fileType == FileType.All)
            {
                string filename = Path.Combine(container.Path, optionsFile);

                if (File.Exists(filename))
                {
                    using FileStream file =
                        File.Open(filename, FileMode.Open, FileAccess.Read);

                    XmlSerializer serializer = new XmlSerializer(typeof(SaveOptions));
                    // This replaces the whole object, and the static songNumber inside SaveOptions
                    // is set again during deserialization.
                    Options.data = (SaveOptions)serializer.Deserialize(file);

                    file.Close();
                }
            }

            //reset the file type
            fileType = FileType.None;
            //finally close the container
            container.Dispose();
        }
    }
}
