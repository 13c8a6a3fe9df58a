/*
 * Reports a chosen answer as answer and user indices plus a result, converted from the raw int by
 * a plain enum cast.
 */
using System;
using BrimeRo;

namespace Solnelix.Net.Services
{
    internal sealed class AnswerChosenEventArgs : EventArgs
    {
        internal AnswerChosenEventArgs(int answerIndex, int userIndex, int correct)
        {
            AnswerIndex = answerIndex;
            UserIndex = userIndex;
            // The cast accepts any int, including values without a named AnsweringResult member.
            Result = (AnsweringResult)correct;
        }
        public int AnswerIndex { get; private set; }
        public int UserIndex { get; private set; }

        public AnsweringResult Result { get; private set; }
    }
}
