/*
 * Fetches the full progress record of one child and rebuilds it into typed data for arcs,
 * episodes, bonus content and mini games. SendRequest posts child_id. On success,
 * OnRequestComplete walks the nested response: each arc holds episodes, and each episode holds
 * mini games, found characters and optional comic, card, trivium and encyclopedia entries. It also
 * reads the top-level bonus lists, grinding mini games and dates. Everything is packed into one
 * ChildDataActionResult for OnChildDataActionCompleted. Errors reach the same delegate with only
 * an error code.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LansaRen.PHPServerConn.Data;

namespace LansaRen.PHPServerConn.HttpRequest.User
{
    public class GetChildDataRequest : AuthBaseRequest
    {
        /// <summary>
        /// Starts as an empty lambda, so it can be invoked without a null check unless a caller
        /// assigns null.
        /// </summary>
        public Action<ChildDataActionResult> OnChildDataActionCompleted = (obj) => { };
        
        public GetChildDataRequest() : base()
        {
            
        }
        
        public bool SendRequest(string childId)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("child_id", childId);
            // Returns ProcessRequest's answer, so callers can tell whether the request was sent.
            return ProcessRequest(ServerSetting.Instance.userdataGetChildData, jSON, true);
        }

        

        protected override void OnRequestComplete()
        {
            string child_id = Output["_id"].ToString();
            string child_name = Output["name"].ToString();
            // energi_kebaikan goes through int.Parse on its text form, so it may arrive as a
            // string or as a number.
            int kebaikanCount = int.Parse(Output["energi_kebaikan"].ToString());
            //parse last completing episode date
            JSONObject epsLastProgressDateJSON = (JSONObject) Output["last_completing_eps_dt"];
            // The date arrives as an object whose sec field holds whole seconds since the Unix
            // epoch.
            JSONObject epsLastProgressSecJSON = epsLastProgressDateJSON.GetField("sec");
            // The epoch base has Unspecified kind, which ToLocalTime treats as UTC. For example,
            // sec 3600 becomes epoch plus one hour, and the device's UTC offset is then added.
            DateTime dt = new System.DateTime(1970,1,1);
            dt = dt.AddSeconds(epsLastProgressSecJSON.iVal);
           
            DateTime epsLastProgressDateLocal = dt.ToLocalTime();
            
            // current_date is a date string parsed by Convert.ToDateTime, which follows the
            // current culture's date format.
            DateTime currentDate = Convert.ToDateTime((string)Output["current_date"]);

            List<ArcProgressData> arcProgressDataList = new List<ArcProgressData>();

            List<SimpleProgressData> bonusTriviaList = new List<SimpleProgressData>();
            
            List<SimpleProgressData> bonusIslamicEncyclopediaList = new List<SimpleProgressData>();
            
            List<SimpleProgressData> bonusComicList = new List<SimpleProgressData>();

            List<MiniGameGrindingProgressData> miniGameGrindingProgressArr = new List<MiniGameGrindingProgressData>();

            // arcs is required. Each element is a Hashtable, while some nested values such as
            // dates and comic entries are JSONObject instances.
            ArrayList arcs = (ArrayList) Output["arcs"];
            for (int i = 0; i < arcs.Count; i++)
            {
                Hashtable arc = (Hashtable) arcs[i];
                //get valid arc completed date
                DateTime arcCompletedDateLocal = new DateTime();
                // Without a completed_date key, both dates keep the DateTime default
                // (DateTime.MinValue), which marks the arc as not completed.
                DateTime arcCompletedDate = new DateTime();
                if (arc.ContainsKey("completed_date"))
                {
                    arcCompletedDate = new System.DateTime(1970,1,1);
                    arcCompletedDate = arcCompletedDate.AddSeconds(((JSONObject) arc["completed_date"]).GetField("sec").iVal);
                    arcCompletedDateLocal = arcCompletedDate.ToLocalTime() ;
                }

                //get eps

                List<EpisodeProgressData> epsProgressDataList = new List<EpisodeProgressData>();
                // episodes is required on every arc and is walked in server order.
                ArrayList episodes = (ArrayList) arc["episodes"];
                for (int j = 0; j < episodes.Count; j++)
                {
                    Hashtable eps = (Hashtable) episodes[j];
                    List<AnswerData> answerList = new List<AnswerData>();
                    
                    DateTime epsCompletedDateLocal = new DateTime();
                    DateTime epsCompletedDate = new DateTime();
                    
                    // Episode fields that are absent from the response keep these defaults: null
                    // for single entries and empty lists for collections.
                    RealLifeQuestProgressData realLifeQuestProgress = null;
                    
                    List<MiniGameProgressData> miniGameProgressDataList = new List<MiniGameProgressData>();
                    List<SimpleProgressData> foundCharactersProgressDataList= new List<SimpleProgressData>();
                    SimpleProgressData kkProgressData = null;
                    ComicProgressData comicProgressData = null;
                    TriviumProgressData triviumProgress = null;
                    List<IslamicEncyclopediaProgressData> islamicEncyclopediaProgressData = new List<IslamicEncyclopediaProgressData>();

                    // mini_games is required on every episode, and each entry's episode_star must
                    // be a boxed int.
                    ArrayList minigame = (ArrayList)eps["mini_games"];
                    for (int k = 0; k < minigame.Count; k++)
                    {
                        Hashtable mgHash = (Hashtable)minigame[k];
                        MiniGameProgressData mgProgress = new MiniGameProgressData((string)mgHash["_id"],(int)mgHash[
                                                                                       "episode_star"]);
                        miniGameProgressDataList.Add(mgProgress);
                    }
                    
                    // Uses the same epoch-seconds conversion as the arc date. A missing key leaves
                    // DateTime.MinValue.
                    if (eps.ContainsKey("completed_date"))
                    {
                        epsCompletedDate = new System.DateTime(1970, 1, 1);
                        epsCompletedDate = epsCompletedDate.AddSeconds(((JSONObject) eps["completed_date"]).GetField("sec").iVal);
                        epsCompletedDateLocal = epsCompletedDate.ToLocalTime();
                    }
                    
                    if (eps.ContainsKey("comic"))
                    {
                        JSONObject comicJSON = (JSONObject)eps["comic"];
                        // comic is a JSONObject, so it is read through .str and .b. A missing
                        // is_found counts as false because of the short-circuit.
                        comicProgressData = new ComicProgressData(comicJSON["_id"].str, comicJSON["is_lock"].b, comicJSON.HasField("is_found") && (bool) comicJSON["is_found"]);
                    }
                    
                    if (eps.ContainsKey("found_characters"))
                    {
                        // Replaces the empty list created above, so an episode without
                        // found_characters still passes an empty array, not null.
                        foundCharactersProgressDataList = new List<SimpleProgressData>();
                        ArrayList foundCharacters = (ArrayList) eps["found_characters"];
                        for (int k = 0; k < foundCharacters.Count; k++)
                        {
                            Hashtable characterHash = (Hashtable)foundCharacters[k];
                            SimpleProgressData characterProgress = new SimpleProgressData((string)characterHash["_id"],(bool)characterHash[
                                                                                               "is_lock"]);
                            foundCharactersProgressDataList.Add(characterProgress);
                        }
                    }
                    
                    // kartu_kebaikan becomes a SimpleProgressData holding only an id and a lock
                    // flag. It stays null when the key is absent.
                    if (eps.ContainsKey("kartu_kebaikan"))
                    {
                        JSONObject kkJSON = (JSONObject)eps["kartu_kebaikan"];
                        kkProgressData = new SimpleProgressData(kkJSON["_id"].str, kkJSON["is_lock"].b);
                    }

                    if (eps.ContainsKey("trivium"))
                    {
                        JSONObject triviumJSON = (JSONObject)eps["trivium"];
                        // Read like the comic entry: a missing is_found means false, and a missing
                        // trivium key leaves triviumProgress null.
                        triviumProgress = new TriviumProgressData(triviumJSON["_id"].str, triviumJSON["is_lock"].b, triviumJSON.HasField("is_found") && (bool)triviumJSON["is_found"]);
                    }

                    // Unlike the comic and trivium entries, these are Hashtables, so is_found is
                    // checked with ContainsKey rather than HasField.
                    if (eps.ContainsKey("islamic_encyclopedias"))
                    {
                        islamicEncyclopediaProgressData = new List<IslamicEncyclopediaProgressData>();
                        
                        ArrayList islamicEncyclopediasAL = (ArrayList)eps["islamic_encyclopedias"];
                        for (int k = 0; k < islamicEncyclopediasAL.Count; k++)
                        {
                            Hashtable islamicEncyclopedia = (Hashtable)islamicEncyclopediasAL[k];

                            IslamicEncyclopediaProgressData progress = new IslamicEncyclopediaProgressData(
                                (string) islamicEncyclopedia["_id"], (bool) islamicEncyclopedia["is_lock"],
                                islamicEncyclopedia.ContainsKey("is_found") && (bool)islamicEncyclopedia["is_found"] );
                            islamicEncyclopediaProgressData.Add(progress);
                        }
                    }

                    // is_lock and both trophy flags are required booleans. quiz_star and
                    // play_duration fall back to 0 when absent and are otherwise parsed from text.
                    epsProgressDataList.Add(new EpisodeProgressData((string)eps["_id"],
                        (bool)eps["is_lock"],
                        (bool)eps["book_trophy_completed"],
                        (bool)eps["additional_trophy_completed"],
                        (!eps.ContainsKey("quiz_star")) ? 0 : int.Parse(eps["quiz_star"].ToString()),
                        (!eps.ContainsKey("play_duration"))?0: int.Parse(eps["play_duration"].ToString()),
                        epsCompletedDateLocal,
                        realLifeQuestProgress,
                        miniGameProgressDataList.ToArray(),
                        foundCharactersProgressDataList.ToArray(),
                        kkProgressData,
                        comicProgressData,
                        triviumProgress,
                        islamicEncyclopediaProgressData.ToArray()));
                }
                
                // has_played counts as false when absent. The episode list is copied to an array
                // in the order it was read.
                arcProgressDataList.Add(new ArcProgressData((string)arc["_id"], arcCompletedDateLocal, (bool)arc["is_lock"], epsProgressDataList.ToArray(), arc.ContainsKey("has_played") && (bool) arc["has_played"]));
            }

            // The three bonus lists are optional, and each becomes an empty array when its key is
            // missing. Their entries use the key id, not the _id used inside arcs.
            if (Output.ContainsKey("bonus_trivia"))
            {
                ArrayList bonusTrivia = (ArrayList)Output["bonus_trivia"];
                for (int j = 0; j < bonusTrivia.Count; j++)
                {
                    Hashtable triviumHash = (Hashtable)bonusTrivia[j];
                    SimpleProgressData bonusTriviaProgress = new SimpleProgressData((string)triviumHash["id"],(bool)triviumHash[
                                                                                        "is_lock"]);
                    bonusTriviaList.Add(bonusTriviaProgress);
                }
            }
            
            if (Output.ContainsKey("bonus_islamic_encyclopedias"))
            {
                ArrayList bonusIslamicEncyclopedia = (ArrayList)Output["bonus_islamic_encyclopedias"];
                for (int j = 0; j < bonusIslamicEncyclopedia.Count; j++)
                {
                    Hashtable islamicEncyclopedia = (Hashtable)bonusIslamicEncyclopedia[j];
                    SimpleProgressData bonusIslamicEncyclopediaProgress = new SimpleProgressData((string)islamicEncyclopedia["id"],(bool)islamicEncyclopedia[
                                                                                        "is_lock"]);
                    bonusIslamicEncyclopediaList.Add(bonusIslamicEncyclopediaProgress);
                }
            }
            
            if (Output.ContainsKey("bonus_comics"))
            {
                ArrayList bonusComics = (ArrayList)Output["bonus_comics"];
                for (int j = 0; j < bonusComics.Count; j++)
                {
                    Hashtable comicsHash = (Hashtable)bonusComics[j];
                    SimpleProgressData bonusComicsProgress = new SimpleProgressData((string)comicsHash["id"],(bool)comicsHash[
                                                                                        "is_lock"]);
                    bonusComicList.Add(bonusComicsProgress);
                }
            }
            
            // The top-level mini_games list is required. Its entries carry grinding progress
            // rather than episode stars.
            ArrayList miniGameGrindings = (ArrayList)Output["mini_games"];
            for (int j = 0; j < miniGameGrindings.Count; j++)
            {
                Hashtable mg = (Hashtable)miniGameGrindings[j];
                // grinding_star must be a boxed int. A missing grinding_count gives 0, and a
                // missing last_grinding_dt gives DateTime.MinValue; otherwise the string is parsed
                // with the current culture.
                miniGameGrindingProgressArr.Add(new MiniGameGrindingProgressData((string)mg["_id"],(int)mg["grinding_star"],(!mg.ContainsKey("grinding_count"))?0: (int)mg["grinding_count"], (mg.ContainsKey("last_grinding_dt")) ? Convert.ToDateTime((string) mg["last_grinding_dt"]) : new DateTime()));
            }

            // next_arc_dt is required and is parsed here, as the last value, with the same
            // culture-dependent string conversion as current_date.
            OnChildDataActionCompleted(new ChildDataActionResult(child_id, 
                child_name, 
                arcProgressDataList.ToArray(), 
                kebaikanCount,
                bonusTriviaList.ToArray(), 
                bonusIslamicEncyclopediaList.ToArray(), 
                bonusComicList.ToArray(), 
                miniGameGrindingProgressArr.ToArray(),
                epsLastProgressDateLocal,
                currentDate, 
                Convert.ToDateTime((string) Output["next_arc_dt"])));

        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            // The base handler runs first. The result holds only errorAppCode, and ChildData stays
            // null.
            OnChildDataActionCompleted(new ChildDataActionResult(this.errorAppCode));
        }
    }

    public class ChildDataActionResult : BaseActionResult
    {
        /// <summary>
        /// Null in error results.
        /// </summary>
        private GARRETRAChildData _childData;

        public GARRETRAChildData ChildData
        {
            get { return _childData; }
        }

        public ChildDataActionResult(string id,
            string name,
            ArcProgressData[] arcs, 
            int energiKebaikan, 
            SimpleProgressData[] bonusTrivia, 
            SimpleProgressData[] bonusIslamicEncyclopedia, 
            SimpleProgressData[] bonusComic, 
            MiniGameGrindingProgressData[] miniGames,
            DateTime lastCompletingEpisodeDate,
            DateTime currentDate,
            DateTime nextArcDate)
        {
            // Every parsed value is passed through unchanged; the arrays are the same instances
            // built in OnRequestComplete.
            _childData = new GARRETRAChildData(id, name, arcs, energiKebaikan, bonusTrivia, bonusIslamicEncyclopedia, bonusComic, miniGames, lastCompletingEpisodeDate, currentDate, nextArcDate);
        }

        public ChildDataActionResult(int errorCode) : base(errorCode)
        { }
    }
}
