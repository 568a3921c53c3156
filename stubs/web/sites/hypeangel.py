"""Stand-in for hypeangel.com, as the HypeAngel extension reads it: a video page (/video/{id}) that
embeds a YouTube player (//www.youtube.com/embed/{youtube id}, most with a query string) and links
to more videos; the extension hands every video to YouTube, so these videos are in YouTube's
catalogue too. Its search goes to grindtv.com."""
import html
from server import site, catalogue, reply

VIDEOS = catalogue('hypeangel')
VIDEOS += [
    {'id': 'HaKite00001', 'title': 'Kite Surfing Jump Record',
     'description': 'A kiter clears twenty metres over the reef.'},
    {'id': 'HaBase00002', 'title': 'Base Jump from the Eiger',
     'description': 'Wingsuit flight down the north face.'},
    {'id': 'HaSurf00003', 'title': 'Surfing the Nazare Wave',
     'description': 'A tow-in ride on the biggest wave.', 'plain': True},
]
catalogue('youtube').extend(dict(v) for v in VIDEOS)


@site('hypeangel.com', 'www.hypeangel.com')
def hypeangel(req):
    parts = req.path.strip('/').split('/')
    v = next((v for v in VIDEOS if parts == ['video', v['id']]), None)
    if v is None:
        return None
    return reply('<html><head><title>%s - Hype Angel</title></head><body>\n<h1>%s</h1>\n'
                 '<iframe width="640" height="360" src="//www.youtube.com/embed/%s%s" frameborder="0"></iframe>\n'
                 '<a href="/videos?page=2">More videos</a></body></html>'
                 % (html.escape(v['title']), html.escape(v['title']), v['id'], '' if 'plain' in v else '?rel=0'))
