"""Stand-in for Videojug (www.videojug.com): film pages (title, description and a player whose
flashvars carry the URL-encoded media address), the search page and the media."""
import urllib.parse
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('videojug')
VIDEOS += [
    {'id': 'how-to-swim-butterfly', 'title': 'How To Swim Butterfly', 'description': 'The butterfly stroke, step by step.'},
    {'id': 'how-to-tie-a-tie', 'title': 'How To Tie A Tie', 'description': 'A Windsor knot in a minute.'},
]


@site('videojug.com', 'www.videojug.com')
def videojug(req):
    if req.path.startswith('/media/'):
        return media('videojug-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    if req.path == '/search':
        return reply('<html><body>%s</body></html>' % ''.join(
            '<h2>Film: <a href="/film/%s">%s</a></h2>' % (v['id'], escape(v['title']))
            for v in matching(VIDEOS, req.query.get('keywords'))))
    v = next((v for v in VIDEOS if req.path.rstrip('/') == '/film/' + v['id']), None)
    if v:
        return reply('<html><head><title>%s</title><meta name="description" content="%s" /></head><body>'
                     '<embed src="/player.swf" flashvars="file=%s"></body></html>'
                     % (escape(v['title']), escape(v['description']),
                        urllib.parse.quote('http://www.videojug.com/media/%s.mp4' % v['id'], safe='')))
