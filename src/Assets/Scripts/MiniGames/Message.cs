/*
 * Converts between a markup string and a list of tokens, where plain text is kept as is and a
 * bracketed run such as [smile] becomes a Stamp token. Decode reads the string once with a small
 * state machine, gathers tokens on a stack and reverses them at the end. Encode walks the tokens,
 * writes text with backslash and '[' escaped, and wraps stamps in brackets. Freeword tokens are
 * written the same way as text, and Decode only ever produces Text and Stamp tokens.
 */
using System.Text;
using System.Collections.Generic;
using System;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// ゲーム内で扱うメッセージ文字列のトークンを表現します。
    /// </summary>
    public struct MessageToken
    {
        //fields
        private readonly MessageTokenType _tokenType;
        private readonly string _content;
        
        /// <summary>
        /// このクラスの指定した引数で初期化された新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="tokenType">トークンの種類。</param>
        /// <param name="content">トークンで利用される文字列データ。</param>
        public MessageToken(MessageTokenType tokenType, string content)
        {
            _tokenType = tokenType;
            _content = content;
        }

        //properties
        /// <summary>
        /// このトークンの種類を表す<see cref="MessageTokenType"/>値を取得します。
        /// </summary>
        public MessageTokenType TokenType
        {
            get { return _tokenType; }
        }

        /// <summary>
        /// このトークンの中身を表す文字列を取得します。
        /// </summary>
        public string Content
        {
            get { return _content; }
        }

        //statics
        /// <summary>
        /// 指定したエンコード形式の文字列を解析して複数のメッセージトークンに分解します。
        /// </summary>
        /// <param name="message">エンコードされたメッセージ文字列。</param>
        /// <returns>解析に成功した場合: 文字列を解析して得られた複数の<see cref="MessageToken"/>値。<br/>
        ///          解析に失敗した場合: 要素数が0の<see cref="MessageToken"/>配列。
        /// </returns>
        public static MessageToken[] Decode(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                // A null or empty message yields an empty array; any other input yields at least
                // one token.
                return new MessageToken[0];
            }

            // Tokens are pushed as they complete, so the stack holds them last-first until the
            // reversal at the end.
            var collected = new Stack<MessageToken>();
            var buffer = new StringBuilder();

            // States are 0 at the start of a token, 1 inside plain text, 2 inside brackets and 3
            // just after a backslash in text; -1 ends the loop.
            var state = 0;
            for (int i = 0; state != (-1); ++i)
            {
                // The index runs one past the last character, so a null value marks end of input
                // and lets the current state flush its buffer.
                var chara = i < message.Length ? (char?)message[i] : null;
                switch (state)
                {
                    case 0:
                        if (chara == '[')
                        {
                            // A '[' at the start of a token opens a stamp; nothing is pushed
                            // because the buffer is empty here.
                            state = 2;
                        }
                        else if (chara == null)
                        {
                            state = -1;
                        }
                        else
                        {
                            // Any other first character, including a backslash, is taken literally
                            // and starts a text run.
                            buffer.Append(chara.Value);
                            state = 1;
                        }
                        break;
                    case 1:
                        if (chara == '[')
                        {
                            var text = buffer.ToString();
                            buffer.Length = 0;
                            // An unescaped '[' ends the text run, so "hi[a]" pushes Text "hi"
                            // before the stamp is read.
                            collected.Push(new MessageToken(MessageTokenType.Text, text));
                            state = 2;
                        }
                        else if (chara == '\\')
                        {
                            state = 3;
                        }
                        else if (chara == null)
                        {
                            var text = buffer.ToString();
                            buffer.Length = 0;
                            collected.Push(new MessageToken(MessageTokenType.Text, text));
                            state = -1;
                        }
                        else
                        {
                            buffer.Append(chara.Value);
                        }
                        break;
                    case 2:
                        if (chara == ']')
                        {
                            // An empty pair "[]" does not close the stamp: the ']' is dropped and
                            // scanning stays in state 2, so "[]ab]" gives Stamp "ab".
                            if (buffer.Length != 0)
                            {
                                var text = buffer.ToString();
                                buffer.Length = 0;
                                collected.Push(new MessageToken(MessageTokenType.Stamp, text));
                                state = 0;
                            }
                            else
                            {
                                // Ignored.
                            }
                        }
                        else if (chara == null)
                        {
                            // Input ended inside brackets, so the unclosed part is restored as
                            // literal text and joined to a preceding Text token. For example,
                            // "ab[cd" first pushes Text "ab", then pops it and pushes a single
                            // Text "ab[cd".
                            buffer.Insert(0, '[');
                            var freeword = buffer.ToString();
                            buffer.Length = 0;
                            if (collected.Count > 0 &&
                                (collected.Peek().TokenType == MessageTokenType.Text ||
                                collected.Peek().TokenType == MessageTokenType.Freeword))
                            {
                                freeword = collected.Pop().Content + freeword;
                            }
                            collected.Push(new MessageToken(MessageTokenType.Text, freeword));
                            state = -1;
                        }
                        else
                        {
                            // Inside brackets every character, including '[' and a backslash, is
                            // kept verbatim as stamp content.
                            buffer.Append(chara.Value);
                        }
                        break;
                    case 3:
                        // Only '[' and a backslash count as escaped characters; after any other
                        // character or at end of input the backslash is put back. So "a\x" keeps
                        // "\x", while "a\[" gives "a[".
                        if (chara != '[' && chara != '\\')
                        {
                            buffer.Append('\\');
                        }
                        if (chara == null)
                        {
                            var text = buffer.ToString();
                            buffer.Length = 0;
                            collected.Push(new MessageToken(MessageTokenType.Text, text));
                            state = -1;
                        }
                        else
                        {
                            buffer.Append(chara.Value);
                            state = 1;
                        }
                        break;
                }
            }

            var decoded = collected.ToArray();
            // ToArray lists stack items top-first, so reversing the array restores input order.
            Array.Reverse(decoded);
            return decoded;
        }

        /// <summary>
        /// 指定したメッセージトークンをエンコードします。
        /// </summary>
        /// <param name="tokens">エンコードするメッセージ文字列を構成するトークン群。</param>
        /// <returns>エンコード結果の文字列。</returns>
        public static string Encode(IEnumerable<MessageToken> tokens)
        {
            var encoded = new StringBuilder();
            foreach (var token in tokens)
            {
                if (token.TokenType == MessageTokenType.Text ||
                    token.TokenType == MessageTokenType.Freeword)
                {
                    //nature text handling
                    encoded.Append(token.Content.Replace("\\", "\\\\").Replace("[", "\\["));
                }
                else if (token.TokenType == MessageTokenType.Stamp)
                {
                    //stamp code handling
                    encoded.AppendFormat("[{0}]", token.Content);
                }
            }
            return encoded.ToString();
        }
    }
}
