/*
 * Runs the PvP fight through the server. Player input is sent through SocketHelper, and server
 * messages become FightReport objects that GetReport hands out. No fight state is simulated here;
 * every report comes from a parsed message or an added report. Incoming fields arrive already
 * split, with msg[0] holding the PvpMsg code. Outgoing messages join mainPlayerId and their fields
 * with '|', so mainPlayerId must be set before any send.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Fight
{
    public class FightPvpComposite : IFightComposite
    {
        public string mainPlayerId;
        private List<FightReport> _listReport;
        private Dictionary<string, FightCompositeRole> dicPlayer;
        /// <summary>
        /// The server start offset that GetTime subtracts; it is 0 until a ServerTime message
        /// arrives.
        /// </summary>
        private float _startTime;

        public FightPvpComposite()
        {
            _listReport = new List<FightReport>();
            dicPlayer = new Dictionary<string, FightCompositeRole>();
            // Incoming socket messages reach AddReport through this subscription; nothing in this
            // class unsubscribes.
            SocketHelper.GetInstance().reciveEvent += AddReport;
        }

        public void AddPlayer(FightCompositeRole v, bool isMain)
        {
            // isMain is not read; adding a second player with the same id makes Dictionary.Add
            // throw ArgumentException.
            dicPlayer.Add(v.id, v);
        }

        public void AddReport(FightReport report)
        {
            _listReport.Add(report);
        }

        public void DisasterRelief(string type, int pos)
        {
            // Only asks the server; no report is queued here, so any relief report must come from
            // a parsed server message.
            SocketHelper.SendMsg(PvpMsg.DisasterRelief, mainPlayerId + "|" + type + "|" + pos);
        }

        public void AddReport(string[] msg)
        {
            // Parses one message by field position. Floats use the invariant culture, so '.'
            // decimals parse on any device locale, and most booleans arrive as 0/1 integers read
            // through Convert.ToBoolean. A malformed number throws FormatException, and too few
            // fields throw IndexOutOfRangeException; nothing is queued for that message. Unknown
            // codes are ignored.
            switch ((PvpMsg)int.Parse(msg[0]))
            {
                case PvpMsg.Attack:
                    {
                        // The ball is left empty; only hit, hit position, report id and the
                        // special ball id in msg[8] come from the message.
                        var report = new FightReportAttack(msg[1], msg[2], int.Parse(msg[3]), new FightAttributionBall(),
                            int.Parse(msg[8]),0);
                        report.id = int.Parse(msg[7]);
                        report.isHit = Convert.ToBoolean(int.Parse(msg[5]));
                        report.attackPos = int.Parse(msg[6]);
                        _listReport.Add(report);
                        break;
                    }
                case PvpMsg.Hurt:
                    {
                        var report = new FightReportHurt(msg[1], int.Parse(msg[2]), int.Parse(msg[3]), int.Parse(msg[4]),
                            Convert.ToBoolean(int.Parse(msg[5])));
                        _listReport.Add(report);
                        break;
                    }
                case PvpMsg.SkillCast:
                    {
                        _listReport.Add(new FightReportSkillCast(msg[1], msg[2], int.Parse(msg[3])));
                        // msg[4] is the remaining hand as '^'-separated entries, keeping the first
                        // two '_' parts of each, so "s1_2_0^s3_1" gives "s1_2" and "s3_1". An
                        // empty field gives an empty hand. msg[5] and msg[6] are mp and its speed,
                        // matching GetSkillCardReport.
                        if (!string.IsNullOrEmpty(msg[4]))
                        {
                            var skill = msg[4].Split('^');
                            var list = new List<string>();
                            for (var i = 0; i < skill.Length; i++)
                            {
                                list.Add(skill[i].Split('_')[0] + "_" + skill[i].Split('_')[1]);
                            }
                            _listReport.Add(new FightReportSkillQueue(msg[1], list, float.Parse(msg[5], CultureInfo.InvariantCulture)
                                , float.Parse(msg[6], CultureInfo.InvariantCulture)));
                        }
                        else
                        {
                            _listReport.Add(new FightReportSkillQueue(msg[1], new List<string>(), float.Parse(msg[5], CultureInfo.InvariantCulture)
                                , float.Parse(msg[6], CultureInfo.InvariantCulture)));
                        }
                        break;
                    }
                case PvpMsg.SkillHurt:
                    {
                        // Fields are read from msg[2] onward; msg[1] is not read.
                        _listReport.Add(new FightReportSkillHurt(msg[2], msg[3], int.Parse(msg[4]), int.Parse(msg[5]),
                            int.Parse(msg[6]), Convert.ToBoolean(int.Parse(msg[7]))));
                        break;
                    }
                case PvpMsg.SkillDone:
                    {
                        _listReport.Add(new FightReportSkillDone(msg[1],msg[2],msg[3], int.Parse(msg[4])));
                        break;
                    }
                case PvpMsg.Die:
                    {
                        _listReport.Add(new FightReportDie(msg[1], float.Parse(msg[2], CultureInfo.InvariantCulture), float.Parse(msg[3], CultureInfo.InvariantCulture)));
                        break;
                    }
                case PvpMsg.BeginFight:
                    {
                        // Carries both players: msg[1] to msg[4] for the first and msg[5] to
                        // msg[8] for the second.
                        _listReport.Add(new FightReportPlayerInfo(msg[1], int.Parse(msg[2]), int.Parse(msg[3]), float.Parse(msg[4], CultureInfo.InvariantCulture)));
                        _listReport.Add(new FightReportPlayerInfo(msg[5], int.Parse(msg[6]), int.Parse(msg[7]), float.Parse(msg[8], CultureInfo.InvariantCulture)));
                        break;
                    }
                case PvpMsg.WeaponInfo:
                    {
                        _listReport.Add(new FightReportWeaponInfo(msg[1], int.Parse(msg[2]), float.Parse(msg[3], CultureInfo.InvariantCulture),
                            float.Parse(msg[4], CultureInfo.InvariantCulture), int.Parse(msg[5]), int.Parse(msg[6]), float.Parse(msg[7], CultureInfo.InvariantCulture)));
                        break;
                    }
                case PvpMsg.SkillCDFull:
                    {
                        // msg[2] must hold at least one "id_level" entry; unlike SkillCast, there
                        // is no empty-hand case.
                        var skill = msg[2].Split('^');
                        var list = new List<string>();
                        for (var i = 0; i < skill.Length; i++)
                        {
                            list.Add(skill[i].Split('_')[0] + "_" + skill[i].Split('_')[1]);
                        }
                        _listReport.Add(new FightReportSkillQueue(msg[1],list,
                            float.Parse(msg[3], CultureInfo.InvariantCulture), float.Parse(msg[4], CultureInfo.InvariantCulture)));
                        break;
                    }
                case PvpMsg.BuffAdd:
                    {
                        _listReport.Add(new FightReportBuffAdd(msg[1],msg[2]));
                        break;
                    }
                case PvpMsg.BuffHurt:
                    {
                        _listReport.Add(new FightReportDisasterHurt(msg[1], msg[2],int.Parse(msg[3]), 
                            int.Parse(msg[4]),int.Parse(msg[5])));
                        break;
                    }
                case PvpMsg.BuffHurtState:
                    {
                        // This boolean arrives as text and is read by bool.Parse, which accepts
                        // "True" or "False" in any case, unlike the 0/1 integers elsewhere.
                        _listReport.Add(new FightReportBuffHurt(msg[1],msg[2],int.Parse(msg[3]),int.Parse(msg[4]),
                            bool.Parse(msg[5])));
                        break;
                    }
                case PvpMsg.BuffRemove:
                    {
                        _listReport.Add(new FightReportBuffRemove(msg[1], msg[2]));
                        break;
                    }
                case PvpMsg.AttributeChange:
                    {
                        _listReport.Add(new FightReportAttributeChange(msg[1],msg[2],float.Parse(msg[3], CultureInfo.InvariantCulture)));
                        break;
                    }
                case PvpMsg.Disaster:
                    {
                        _listReport.Add(new FightReportDisaster(msg[1], msg[2],int.Parse(msg[3])
                            ,float.Parse(msg[4], CultureInfo.InvariantCulture),float.Parse(msg[5], CultureInfo.InvariantCulture)));
                        break;
                    }case PvpMsg.SpecialBall:
                    {
                        _listReport.Add(new FightReportSpecialBall(msg[1],int.Parse(msg[2]),int.Parse(msg[3])
                            ,float.Parse(msg[4], CultureInfo.InvariantCulture),float.Parse(msg[5], CultureInfo.InvariantCulture)));
                        break;
                    }case PvpMsg.DisasterRelief:
                    {
                        _listReport.Add(new FightReportDisasterRelief(msg[1],msg[2],int.Parse(msg[3])));
                        break;
                    }
                case PvpMsg.ServerTime:
                    {
                        // Sets the start offset that GetTime subtracts.
                        SetServerTime(float.Parse(msg[1], CultureInfo.InvariantCulture));
                        break;
                    }
            }
        }

        public void GetReport(float deltaTime, ref List<FightReport> listResult)
        {
            // Returns every buffered report in arrival order and clears the buffer; deltaTime
            // plays no part.
            listResult.AddRange(_listReport);
            _listReport.Clear();
        }

        public float GetTime()
        {
            // Fight time relative to the server start: a PvP time of 130.5 with a start of 100
            // gives 30.5.
            return BattleMap.instance.GetPvpTime() - _startTime;
        }

        private void SetServerTime(float v)
        {
            _startTime = v;
        }

        public void StartFight()
        {
            // Announces the start for mainPlayerId with a fixed 0 field.
            SocketHelper.SendMsg(PvpMsg.StartFight, mainPlayerId + "|0");
        }

        public void TouchDownDisaster(string type, int pos)
        {
            SocketHelper.SendMsg(PvpMsg.TouchDownDisaster, mainPlayerId + "|" + type + "|" + pos);
        }

        public void TouchUpDisaster(string type, int pos)
        {
            SocketHelper.SendMsg(PvpMsg.TouchUpDisaster, mainPlayerId + "|" + type + "|" + pos);
        }

        public void UseCard(string skillId)
        {
            SocketHelper.SendMsg(PvpMsg.UseCard, mainPlayerId + "|" + skillId);
        }

        public void WeaponBallClick(int pos, int ball)
        {
            // Sent under the PvpMsg.Disaster code with position and ball id as its fields.
            SocketHelper.SendMsg(PvpMsg.Disaster, mainPlayerId + "|" + pos + "|" + ball);
        }
        public void WeaponRepairClick(int pos)
        {
            // Uses the TouchUpDisaster code but sends only the position, without the type field
            // that TouchUpDisaster includes.
            SocketHelper.SendMsg(PvpMsg.TouchUpDisaster, mainPlayerId + "|" + pos);
        }
    }
}
