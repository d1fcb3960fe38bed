/*
 * Holds one topic subscription: the topic string, its Qos, and the handlers that receive the
 * client and a Message.
 */
using System;
using System.Collections.Generic;

namespace mosquitto.net
{
    internal class Subscription
    {
        string topic;

        public string Topic
        {
            get { return topic; }
            set { topic = value; }
        }

        Qos qos;

        public Qos Qos
        {
            get { return qos; }
            set { qos = value; }
        }

        /// <summary>
        /// No constructor sets this list, so it stays null until assigned through Subscribers.
        /// </summary>
        List<Action<IMosquitto, Message>> subscribers;

        public List<Action<IMosquitto, Message>> Subscribers
        {
            get { return subscribers; }
            set { subscribers = value; }
        }
       
    }
}
